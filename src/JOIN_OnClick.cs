using UnityEngine;

public class JOIN_OnClick : MonoBehaviour
{
	public UIImageButton mBtnJoin;

	public UIEventListener[] eventlistener;

	private void Start()
	{
		UIEventListener[] array = this.eventlistener;
		for (int i = 0; i < array.Length; i++)
		{
			UIEventListener uIEventListener = array[i];
			uIEventListener.onClick += new UIEventListener.VoidDelegate(this.OnClick);
		}
	}

	private void OnClick(GameObject go)
	{
		Application.OpenURL("http://member.example/home/?op=registration&from=topbar");
	}
}
