/*
 * Drives the top menu: exit returns to the message scene, and the manage button toggles a bottom
 * item panel that slides in and out with a SpringPosition. Opening first posts the fairy's serial
 * number with the session cookies to the garden item list service, and only a success reply fills
 * each tagged item's remaining count and starts the slide in. Closing resets every item checkbox
 * and the draggable panel before sliding out. _isMangeToggle records which way the next manage
 * click goes and is set only once a slide begins.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TopMenu : MonoBehaviour
{
    public UIEventListener[] _eventListener;
    public GameObject _springObject;
    GameObject[] _actionItems;
    GameObject _spritePanel;
    private bool _isMangeToggle = false;
    private SpringPosition _spring;
    /// <summary>
    /// Slide endpoints in the panel's local space: _moveFromPosition is hidden and _moveToPosition
    /// is shown; the toggles compare the live position with these exactly.
    /// </summary>
    private Vector3 _moveFromPosition = new Vector3(308, -354, 0);
    private Vector3 _moveToPosition = new Vector3(-171, -354, 0);
    void Start()
    {
        foreach (UIEventListener uiEventListener in _eventListener)
        {
            uiEventListener.onClick += OnClick;
        }

        // Items are found once by tag, so objects tagged later are not included.
        _actionItems = GameObject.FindGameObjectsWithTag("Item");
        _spritePanel = GameObject.Find("BottomPanel");

    }

    private void OnClick(GameObject go)
    {
        if (go.name.Equals("BtnExit"))
        {
            Application.LoadLevel("message");
        }

        if (go.name.Equals("BtnGardenVisit"))
        {
            return;
        }
        
        if (go.name.Equals("BtnGardenManage"))
        {
            if (!_isMangeToggle)
            {
                initHaveItem();
            }
            else
            {
                if (_spring == null)
                {
                    _spring = SpringPosition.Begin(_springObject, _moveFromPosition, 10);
                    _isMangeToggle = false;
                }
                else
                {
                    // Exact comparison means a click while the spring is still moving does
                    // nothing.
                    if (_springObject.transform.localPosition == _moveToPosition)
                    {
                        initItems();
                        _spritePanel.GetComponent<UIDraggablePanel>().ResetPosition();
                        _spring.target = _moveFromPosition;
                        _spring.enabled = true;
                        _isMangeToggle = false;
                    }
                }
            }

        }

    }

    /// <summary>
    /// 初始 Item 狀態 : 沒有 Have 的數字
    /// </summary>
    /// 
    private void initItems()
    {
        foreach (GameObject go in _actionItems)
        {
            UICheckbox checkBox = go.GetComponent<UICheckbox>();
            checkBox.isChecked = false;
            // Each checkbox's floorReceiver gets OnActivate with the item object;
            // DontRequireReceiver keeps a missing handler from logging an error.
            checkBox.floorReceiver.SendMessage("OnActivate", go, SendMessageOptions.DontRequireReceiver);
        }

    }

    Parser _parser = new Parser();

    WebServiceProxy CreateProxy()
    {
        return this.gameObject.AddComponent<WebServiceProxy>();
    }

    void initHaveItem()
    {
        WebServiceProxy proxy = CreateProxy();
        proxy.OnCompleted += HandleProxyItemListOnCompleted;
        Dictionary<string, string> data = _parser.ReqFairyHaveItem(PrefsManager.Instance.getFiarySN());
        // Timeout is 10 seconds; the returned state is STARTED only when the proxy was idle and
        // the device has network, otherwise a state such as DISCONNECTED is logged and the handler
        // never runs.
        EnumWebServiceProxyState enumWebServiceProxyState = proxy.POST(Parser.WEB_URL + "FairyGarden/WMobileGardenItemList.aspx", data, PrefsManager.Instance.SessionCookietable(), 10);

        if (enumWebServiceProxyState != EnumWebServiceProxyState.STARTED)
        {
            UDebug.LogError("EnumWebServiceProxyState" + "ERROR" + enumWebServiceProxyState);
            proxy.Dispose();
        }
    }

    private void HandleProxyItemListOnCompleted(object sender, WebServiceProxyResponseArgs e)
    {
        if (e.State == EnumWebServiceProxyState.COMPLETED)
        {
            // The first character of the body is a result code; '0' is followed by JSON, and codes
            // other than 0, 9 and 2 are ignored.
            char rc = e.Response.text[0];

            switch (rc)
            {
                case '0':
                    string result = e.Response.text.Remove(0, 1);
                    Hashtable containerHashTable = (Hashtable)JSON.JsonDecode(result);
                    // The reply is an object whose Item array holds entries with ItemID and
                    // RemainCount; for example ItemID "3" updates every item whose HaveItem state
                    // equals ActionState.ItemIDToActionState("3"), while IDs above 4 are skipped.
                    ArrayList items = (ArrayList)containerHashTable["Item"];
                    foreach (Hashtable itemInfo in items)
                    {
                        string itemID = itemInfo["ItemID"].ToString();
                        int itemNumber = Convert.ToInt32(itemID);
                        if (itemNumber <= 4)
                        {
                            foreach (GameObject go in _actionItems)
                            {
                                HaveItem haveItem = go.GetComponent<HaveItem>();
                                ActionState.State actionState = ActionState.ItemIDToActionState(itemID);

                                if (actionState == haveItem._actionState)
                                {
                                    haveItem.setCount(itemInfo["RemainCount"].ToString());
                                }
                            }
                        }
                    }

                    // First open creates the spring; later opens retarget it, and only when the
                    // panel rests exactly at the hidden position.
                    if (_spring == null)
                    {
                        _spring = SpringPosition.Begin(_springObject, _moveToPosition, 10);
                        _isMangeToggle = true;
                    }
                    else
                    {
                        if (_springObject.transform.localPosition == _moveFromPosition)
                        {
                            _spring.target = _moveToPosition;
                            _spring.enabled = true;
                            _isMangeToggle = true;
                        }
                    }
                    break;
                case '9':
                    //沒有妖拼帳號
                    if (!GameObject.Find("PopupM1(Clone)"))
                    {
                        // The name check above keeps repeated replies from stacking a second
                        // popup.
                        UIPopup popup = UIPopup.makeOneMessagePopupFairy(UError.FAIIRY_INFO_PC_LOGIN);
                        popup.SetClickDelegate(onPopFinished);
                    }
                    break;
                case '2':
                    // 未登入
                    UIPopup popup2 = UIPopup.makeOneMessagePopupFairy(UError.NOT_LOGIN_ERROR);
                    // Dismissing this popup loads the login scene.
                    popup2.SetClickDelegate(onPopFinishedLogin);
                    break;
            }
        }
        else if (e.State == EnumWebServiceProxyState.ERROR)
        {
            // TIMEOUT and CANCELLED are neither logged nor shown; every outcome ends by disposing
            // the proxy below.
            UDebug.Log(e.Response.error);
        }

        ((WebServiceProxy)sender).Dispose();

    }

    void onPopFinished(UIPopupState state)
    {
        Application.LoadLevel("message");
    }

    void onPopFinishedLogin(UIPopupState state)
    {
        Application.LoadLevel("login");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
