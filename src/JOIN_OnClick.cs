/*
 * Subscribes to every listener in the inspector array during Start, so a click on any of them
 * opens the external member-registration page in the browser.
 */
using UnityEngine;

public class JOIN_OnClick : MonoBehaviour
{
	public UIImageButton mBtnJoin;

	public UIEventListener[] eventlistener;

	private void Start()
	{
		UIEventListener[] listeners = this.eventlistener;
		for (int i = 0; i < listeners.Length; i++)
		{
			UIEventListener listener = listeners[i];
			listener.onClick += new UIEventListener.VoidDelegate(this.OnClick);
		}
	}

	private void OnClick(GameObject go)
	{
		Application.OpenURL("http://member.example/home/?op=registration&from=topbar");
	}
}
