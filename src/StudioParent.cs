/*
 * Serves as the base for the studio screens, setting up click routing, the HTTP connection and the
 * screen-switching helpers the subclasses share. Start binds every listener to OnClick, caches the
 * download manager and parent panel, loads the screen prefabs and subscribes OnResponse on the
 * UPost component. Only then does it call init, so a subclass can send a request from init.
 * Screens replace one another by instantiating a sibling under the same parent panel.
 */
using UnityEngine;

public abstract class StudioParent : MonoBehaviour
{
    /// <summary>
    /// Set in the inspector; each listener's click is routed to the subclass's OnClick.
    /// </summary>
    public UIEventListener[] mEventListener;
    protected WebAdvanced mHttpcon;
    protected GameObject mParentPanel;
    private GameObject mBottomMenu;
    private GameObject mPrefabStudioBoardList;
    private GameObject mPrefabStudioInfo;
    private GameObject mPrefabStudioWrite;
    private GameObject mPrefabStudioView;
    private GameObject mPrefabStudioModify;
    protected DownloadManager mDownManager;
    private GameObject mPrefabStudioReply;
    private GameObject mPrefabStudioReplyWrite;

    protected abstract void OnResponse(WWW www, int errortype);
    protected abstract void OnClick(GameObject go);
    protected abstract void init();

    void Start()
    {
        if (mEventListener != null)
        {
            foreach (UIEventListener evt in mEventListener)
            {
                evt.onClick = OnClick;
            }
        }

        mDownManager = DownloadManager.instance;
        // Every new screen is added as a child of this parent, which makes it a sibling of the
        // current one.
        mParentPanel = transform.parent.gameObject;
        mBottomMenu = Resources.Load("prefab/BottmMenu") as GameObject;
        mPrefabStudioBoardList = Resources.Load("prefab/StudioBoardList") as GameObject;
        mPrefabStudioInfo = Resources.Load("prefab/Studio") as GameObject;
        mPrefabStudioWrite = Resources.Load("prefab/StudioBoardWrite") as GameObject;
        mPrefabStudioView = Resources.Load("prefab/StudioBoardView") as GameObject;
        mPrefabStudioModify = Resources.Load("prefab/StudioBoardModify") as GameObject;
        mPrefabStudioReply = Resources.Load("prefab/StudioBoardReply") as GameObject;
        mPrefabStudioReplyWrite = Resources.Load("prefab/StudioBoardReplyWrite") as GameObject;
        // The component is looked up by the name UPost and cast; if it is missing, the
        // subscription below throws.
        mHttpcon = GetComponent("UPost") as WebAdvanced;
        mHttpcon.OnResponse += OnResponse;
        // This must stay last, because subclasses send requests from init through mHttpcon.
        init();
    }
    public void OnClose()
    {
        // Closing a screen recreates the bottom menu under the same parent and calls its
        // OnBottomMenu.
        ButtomMenu bottomMenu = AddChild(mParentPanel,mBottomMenu).GetComponent<ButtomMenu>();
        bottomMenu.OnBottomMenu();
    }
    private GameObject AddChild(GameObject parent, GameObject prefab)
    {
        return NGUITools.AddChild(parent, prefab);
    }
    /// <summary>
    /// This helper, moveStudioInfo and moveStudioBoardWrite destroy the current screen after adding
    /// the next one.
    /// </summary>
    protected void moveStudioBoardList(int page)
    {
        AddChild(mParentPanel, mPrefabStudioBoardList).GetComponent<StudioBoardList>().setPage(page);
        NGUITools.Destroy(this.gameObject);
    }
    protected void moveStudioInfo()
    {
        AddChild(mParentPanel, mPrefabStudioInfo);
        NGUITools.Destroy(this.gameObject);
    }
    protected void moveStudioBoardWrite() {
        AddChild(mParentPanel, mPrefabStudioWrite);
        NGUITools.Destroy(this.gameObject);
    }
    /// <summary>
    /// The view, modify and reply helpers leave the current screen alive and return the new object,
    /// so the caller can configure it and decide whether to destroy itself.
    /// </summary>
    protected GameObject moveStudioBoardView() {
        return AddChild(mParentPanel, mPrefabStudioView);
    }
    protected GameObject moveStudioBoardModify() {
        return AddChild(mParentPanel, mPrefabStudioModify);
    }

    protected GameObject moveStudioBoardReply()
    {
        return AddChild(mParentPanel, mPrefabStudioReply);
    }
    protected GameObject moveStudioBoardReplyWrite()
    {
        return AddChild(mParentPanel, mPrefabStudioReplyWrite);
    }


};
