/*
 * Every physics step, enables the login button at full opacity only when both fields have text;
 * otherwise it disables the button and fades it to half alpha over 0.1 seconds.
 */
using UnityEngine;

public class ObTextChange : MonoBehaviour
{
	public UIInput miptId;

	public UIInput miptPass;

	public UIImageButton mBtnLogin;

	private void Start()
	{
	}

	private void Update()
	{
	}

	private void FixedUpdate()
	{
		if (string.IsNullOrEmpty(this.miptId.text) || string.IsNullOrEmpty(this.miptPass.text))
		{
			this.mBtnLogin.enabled = false;
			TweenAlpha.Begin(this.mBtnLogin.gameObject, 0.1f, 0.5f);
		}
		else
		{
			this.mBtnLogin.enabled = true;
			TweenAlpha.Begin(this.mBtnLogin.gameObject, 0.1f, 1f);
		}
	}
}
