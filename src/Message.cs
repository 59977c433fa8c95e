/*
 * Abstract base for message screens. Start wires the click listeners, keeps the parent object,
 * loads the bottom-menu and message prefabs, and routes the UPost WebAdvanced's replies to the
 * subclass's OnResponse. It calls init last, so subclasses can rely on all those fields. The
 * navigation methods instantiate a prefab under the parent panel through NGUITools.AddChild.
 */
using UnityEngine;

public abstract class Message : MonoBehaviour
{
	/// <summary>
	/// Optional: when null, no click handlers are attached.
	/// </summary>
	public UIEventListener[] mClickListener;

	public UILabel mErrorMessage;

	public UIGrid mGrid;

	public UIPanel mGridPanel;

	public UIDraggablePanel mGridDragPanel;

	protected WebAdvanced mHttpcon;

	private GameObject mParentPanel;

	private GameObject mBottomMenu;

	private GameObject mRecvieMessage;

	private GameObject mRecvieSpeedMessage;

	protected GameObject mMessageItem;

	private void Start()
	{
		if (this.mClickListener != null)
		{
			UIEventListener[] listeners = this.mClickListener;
			for (int i = 0; i < listeners.Length; i++)
			{
				UIEventListener listener = listeners[i];
				// Assigns rather than adds, replacing any onClick handler already on each
				// listener.
				listener.onClick = new UIEventListener.VoidDelegate(this.OnClick);
			}
		}
		// Requires a parent; on a root object transform.parent is null and Start throws here.
		this.mParentPanel = base.transform.parent.gameObject;
		this.mBottomMenu = (Resources.Load("prefab/BottmMenu") as GameObject);
		// Requires a component named "UPost" that is a WebAdvanced, or the next line throws.
		this.mHttpcon = (base.GetComponent("UPost") as WebAdvanced);
		this.mHttpcon.OnResponse += new WebAdvanced.OnResponseListener(this.OnResponse);
		this.mRecvieMessage = (Resources.Load("prefab/RecevieMessageBox") as GameObject);
		this.mRecvieSpeedMessage = (Resources.Load("prefab/SpeedMessageGroup") as GameObject);
		this.mMessageItem = (Resources.Load("prefab/message_item") as GameObject);
		this.init();
	}

	protected abstract void OnResponse(WWW www, int errortype);

	protected abstract void OnClick(GameObject go);

	protected abstract void init();

	private void Update()
	{
	}

	private void Destroy()
	{
	}

	public void MoveRecevieMessageList()
	{
		this.AddChild(this.mParentPanel, this.mRecvieMessage);
	}

	public void MoveRecevieSpeedMessageList()
	{
		this.AddChild(this.mParentPanel, this.mRecvieSpeedMessage);
	}

	/// <summary>
	/// Spawns the bottom menu under the parent and opens it; this object itself is not destroyed
	/// here.
	/// </summary>
	public void OnClose()
	{
		ButtomMenu bottomMenu = this.AddChild(this.mParentPanel, this.mBottomMenu).GetComponent<ButtomMenu>();
		bottomMenu.OnBottomMenu();
	}

	private GameObject AddChild(GameObject parent, GameObject prefab)
	{
		return NGUITools.AddChild(parent, prefab);
	}

	public void OnNotMessageLable(string text)
	{
		this.mErrorMessage.text = text;
	}
}
