/*
 * A Unity component for one garden tile. It switches the tile sprite between normal, clear and
 * full looks as the selected tool changes and as the tile is pressed, and it shows an action icon
 * for the server-side state. FloorControler forwards touches through _touchEventHandler and tool
 * changes through _stateEventHandler; Awake wires both. Releasing a clear, idle tile spends one
 * held item, builds request parameters and an endpoint for the current tool, and asks the tagged
 * controllers for a container object. It then queues a FloorAction with a fresh WebServiceProxy on
 * the shared controller. The reply updates item counts, points and flowers, and OnGaegeFinished
 * later dequeues the action, starts the next one and applies any deferred harvest or watch result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Floor : MonoBehaviour
{

    #region Member Variable
    /// <summary>
    /// Touch forwarding signature; FloorControler passes true when a touch starts and false when it
    /// is released.
    /// </summary>
    public delegate void OnTouchEvent(Gesture gesture, bool isDown);
    /// <summary>
    /// Filled in Awake with one entry per object tagged "Controler", each cast to IControler;
    /// OnTouch calls every entry when an action is queued.
    /// </summary>
    private IControler[] _itemClontrolers;
    private FlowerContoler _flowerContoler;
    private FairyGardenInfoMation _gardenInfomation;
    private FloorControler _floorContoler;
    /// <summary>
    /// FloorControler.OnFloorTouch invokes this handler; Awake subscribes OnTouch to it.
    /// </summary>
    public OnTouchEvent _touchEventHandler;
    /// <summary>
    /// FloorControler.OnActivate invokes this handler with the checkbox object and the chosen tool;
    /// Awake subscribes OnStateChange to it.
    /// </summary>
    public ActionState.ActionStateDelegate _stateEventHandler;
    /// <summary>
    /// First child of the floor sprite. Start renames it to the tile index, so FloorControler can
    /// parse the picked object's name into a list index and Container can match it.
    /// </summary>
    private GameObject _touchGameObject;
    private GameObject _emoticonPrefab;
    public UISprite _floorSprite;
    public UISprite _actionSprite;
    private Parser _parser;
    private PrefsManager _prefMgr;
    private HaveItem _haveItem;
    /// <summary>
    /// NORMAL, CLEAR (the selected tool can be used here) or FULL; OnTouch only sends an action
    /// while the tile is CLEAR.
    /// </summary>
    public FloorState _state;
    /// <summary>
    /// Server-side action shown as an icon. Assigning through FloorCurrent refreshes the icon;
    /// writing this field directly does not.
    /// </summary>
    public ActionState.ServerActionState _serverState = ActionState.ServerActionState.INIT;
    private static string SPRITE_CLEAR_SPACE = "Clear_Tile";
    private static string SPRITE_CLEAR_SPACE_PRESS = "Clear_Tile_click";
    private static string SPRITE_FUUL_SPACE = "Full_Tile";
    private static string SPRITE_FUUL_SPACE_PRESS = "Full_Tile_Click";
    private static string SPRITE_NORMALL_SPACE = "Nomal_Tile";
    private static string SPRITE_NORMAL_SPACE_PRESS = "Nomal_Tile_Click";
    /// <summary>
    /// Set when an action is queued and cleared by OnGaegeFinished or by a failed request; while it
    /// is set, OnTouch refuses new actions on this tile.
    /// </summary>
    public bool isActive = false;
    /// <summary>
    /// Set by a harvest reply; the flower is only removed later, in OnGaegeFinished.
    /// </summary>
    private bool _bDestroyFlower;
    /// <summary>
    /// Set by a watch reply; the copied data in _body is applied to the flower in OnGaegeFinished
    /// and then cleared.
    /// </summary>
    private bool _bWatch;
    private System.Collections.Hashtable _body;
    /// <summary>
    /// Flower state byte taken from the harvest reply and handed to the emoticon shown after
    /// harvesting.
    /// </summary>
    private byte _harvestFlowerSate;

    public FloorControler FloorContoler
    {
        set { _floorContoler = value; }
        get { return _floorContoler; }
    }

    public int Index { set; get; }

    public FloorState FloorStetus
    {
        set { _state = value; }
        get { return _state; }
    }

    public ActionState.State ActionStatus
    {
        set;
        get;
    }

    public ActionState.ServerActionState FloorCurrent
    {
        // Every assignment also updates the action icon through doActionSpriteChange.
        set 
        { 
            _serverState = value;
            doActionSpriteChange();
        }
        get { return _serverState; }
    }

    public bool Container(Gesture gesture)
    {
        // True only when the picked object is this tile's own touch child. Equals is called on
        // pickObject, so callers check it for null first.
        if (gesture.pickObject.Equals(_touchGameObject))
            return true;

        return false;
    }

    public Vector3 Position
    {
        set 
        {
            // The action icon is offset from the tile by (-1, 45, -6), placing it above and in
            // front of the tile.
            _floorSprite.transform.localPosition = value;
            _actionSprite.transform.localPosition = value + new Vector3(-1, 45, -6f);
        }
        get { return _floorSprite.transform.localPosition; }
    }
    #endregion

    #region System Define
    /// <summary>
    /// Subscribing here, before any Start runs, means the handlers exist before FloorControler can
    /// forward events. The controller array has exactly as many slots as there are tagged objects.
    /// </summary>
    void Awake()
    {
        _touchEventHandler += new OnTouchEvent(OnTouch);
        _stateEventHandler += new ActionState.ActionStateDelegate(OnStateChange);
        GameObject[] ctrls = GameObject.FindGameObjectsWithTag("Controler");
        _itemClontrolers = new IControler[ctrls.Length];
      
        int cnt = 0;
        foreach (GameObject go in ctrls)
        {
            _itemClontrolers[cnt++] = go.GetComponent(typeof(IControler)) as IControler;
        }
    }
    /// <summary>
    /// Index is already set by FloorControler.initFloor, which runs right after instantiation and
    /// before this Start. So tile 7 gets a touch child named "7".
    /// </summary>
    void Start()
    {
        _floorSprite.name = this.gameObject.name;
        _touchGameObject = _floorSprite.transform.GetChild(0).gameObject;
        _touchGameObject.name = Index + string.Empty;
        // Goes through the property so the action icon starts hidden.
        FloorCurrent = ActionState.ServerActionState.INIT;
        _parser = new Parser();
        _prefMgr = PrefsManager.Instance;
        _flowerContoler = GameObject.Find("Flowers").GetComponent<FlowerContoler>();
        _gardenInfomation = GameObject.Find("TopInfo").GetComponent<FairyGardenInfoMation>();
        _emoticonPrefab = Resources.Load(FairyContext.PREFAB_DIR + "Emoticon") as GameObject;
    }
    void Update()
    {
    }
    #endregion

    #region Logic Method

    /// <summary>
    /// Picks the look for the selected tool. The tile is clear when EqualState matches the tool to
    /// the server state, when the tile is in INIT with no tool, or when harvesting a tile in any
    /// state other than INIT. Otherwise it is normal if the tile is NORMAL and no tool is chosen,
    /// and full in every other case. Example: server state WATER, tool HARVEST gives clear; server
    /// state INIT, tool HARVEST gives full unless EqualState matches.
    /// </summary>
    public void isFloor(ActionState.State state)
    {
        if (ActionState.EqualState(state, FloorCurrent) || (FloorCurrent == ActionState.ServerActionState.INIT && state == ActionState.State.NONE) || (state == ActionState.State.HARVEST && FloorCurrent != ActionState.ServerActionState.INIT))
        {
            doSpriteClearFloor();
        }
        else if (FloorStetus == FloorState.NORMAL && ActionStatus == ActionState.State.NONE)
        {
            doSpriteNorMalFloor();
        }
        else
        {
            doSpriteFullFloor();
        }
    }

    /// <summary>
    /// Resetting to NORMAL on NONE lets isFloor reach its normal branch when a tool is deselected.
    /// </summary>
    private void OnStateChange(GameObject go, ActionState.State state)
    {
        if (state == ActionState.State.NONE)
        {
            FloorStetus = FloorState.NORMAL;
        }
        ActionStatus = state;

        isFloor(state);
        // Records the item source of the checkbox that changed; OnTouch spends from it, so a tool
        // must have been selected before a clear tile is released.
        _haveItem = go.GetComponent<HaveItem>();
    }

    private void doActionSpriteChange()
    {
        // INIT hides the icon, while WATER, WATCH and COMPOST show their own icon. Any other
        // value, such as NONE, leaves the icon as it was.
        if (this.FloorCurrent == ActionState.ServerActionState.INIT)
        {
            _actionSprite.enabled = false;
        }
        else if (this.FloorCurrent == ActionState.ServerActionState.WATER)
        {
            _actionSprite.enabled = true;
            _actionSprite.spriteName = "Icon_Water";
        }
        else if (this.FloorCurrent == ActionState.ServerActionState.WATCH)
        {
            _actionSprite.enabled = true;
            _actionSprite.spriteName = "Icon_Watch";
        }
        else if (this.FloorCurrent == ActionState.ServerActionState.COMPOST)
        {
            _actionSprite.enabled = true;
            _actionSprite.spriteName = "Icon_Compost";
        }
    }

    /// <summary>
    /// These three helpers set both the sprite and FloorStetus, so onSpriteChange and
    /// doSpriteChange can redraw the same look later.
    /// </summary>
    private void doSpriteClearFloor()
    {
        _floorSprite.spriteName = SPRITE_CLEAR_SPACE;
        FloorStetus = FloorState.CLEAR;
    }

    private void doSpriteFullFloor()
    {
        _floorSprite.spriteName = SPRITE_FUUL_SPACE;
        FloorStetus = FloorState.FULL;
    }

    private void doSpriteNorMalFloor()
    {
        _floorSprite.spriteName = SPRITE_NORMALL_SPACE;
        FloorStetus = FloorState.NORMAL;
    }

    /// <summary>
    /// Redraws the unpressed sprite from the current status without changing the status; used after
    /// the status is forced directly.
    /// </summary>
    public void onSpriteChange()
    {
        if (FloorStetus == FloorState.CLEAR)
        {
            _floorSprite.spriteName = SPRITE_CLEAR_SPACE;
        }
        else if (FloorStetus == FloorState.FULL)
        {
            _floorSprite.spriteName = SPRITE_FUUL_SPACE;
        }
        else if (FloorStetus == FloorState.NORMAL)
        {
            _floorSprite.spriteName = SPRITE_NORMALL_SPACE;
        }
    }

  
    /// <summary>
    /// Shows the pressed variant of the current look while the touch is down and the plain variant
    /// on release; the status is not changed.
    /// </summary>
    private void doSpriteChange(bool isdown)
    {
        if (FloorStetus == FloorState.CLEAR)
        {
            if (!isdown)
            {
                _floorSprite.spriteName = SPRITE_CLEAR_SPACE;
            }
            else
            {
                _floorSprite.spriteName = SPRITE_CLEAR_SPACE_PRESS;
            }
        }
        else if (FloorStetus == FloorState.FULL)
        {
            if (!isdown)
            {
                _floorSprite.spriteName = SPRITE_FUUL_SPACE;
            }
            else
            {
                _floorSprite.spriteName = SPRITE_FUUL_SPACE_PRESS;
            }
        }
        else if (FloorStetus == FloorState.NORMAL)
        {
            if (!isdown)
            {
                _floorSprite.spriteName = SPRITE_NORMALL_SPACE;
            }
            else
            {
                _floorSprite.spriteName = SPRITE_NORMAL_SPACE_PRESS;
            }
        }
    }

    private void OnTouch(Gesture gesture, bool isDown)
    {
        Dictionary<string, string> _paramDic = null;
        string _url = string.Empty;
        // A press only changes the sprite; all action work happens on release.
        doSpriteChange(isDown);

        // The action runs only on release, when no action is pending on this tile and the tile is
        // clear for the selected tool.
        if (!isDown && !isActive && FloorStetus == FloorState.CLEAR)
        {
            // Proceeds when an item is left or when the item can be used for free.
            if (_haveItem.Count > 0 || _haveItem._free)
            {
                _haveItem.minnerCount();
                // The picked object's name is the index set in Start, so _cellIndex equals Index
                // here.
                int _cellIndex = System.Convert.ToInt32(gesture.pickObject.name);
                //파라마터 설정
                if (ActionStatus == ActionState.State.SEED)
                {
                    
                    // Seeding sends the tile index. The other actions send the SN of the flower
                    // already on this tile, so they need _flowerContoler.getFlower(Index) to
                    // return a flower.
                    _paramDic = _parser.ReqSeed(_prefMgr.getFiarySN(), Index);
                    _url = Parser.WEB_URL + "FairyGarden/WMobileFlowerSeed.aspx";
                }
                else if (ActionStatus == ActionState.State.IRON || ActionStatus == ActionState.State.MINERAL || ActionStatus == ActionState.State.REDCLAY)
                {
                    // IRON, MINERAL and REDCLAY share one endpoint, and the held item's ID tells
                    // them apart.
                    _paramDic = _parser.ReqFertilizer(_prefMgr.getFiarySN(), _flowerContoler.getFlower(Index).getSN(), _haveItem.getItemID());
                    _url = Parser.WEB_URL + "FairyGarden/WMobileFlowerFertilizer.aspx";
                }
                else if (ActionStatus == ActionState.State.WATER)
                {
                    _paramDic = _parser.ReqWater(_prefMgr.getFiarySN(), _flowerContoler.getFlower(Index).getSN());
                    _url = Parser.WEB_URL + "FairyGarden/WMobileFlowerWater.aspx";
                }
                else if (ActionStatus == ActionState.State.WATCH)
                {
                    _paramDic = _parser.ReqWatch(_prefMgr.getFiarySN(), _flowerContoler.getFlower(Index).getSN());
                    _url = Parser.WEB_URL + "FairyGarden/WMobileFlowerWatch.aspx";
                }
                else if (ActionStatus == ActionState.State.HARVEST)
                {   
                    _paramDic = _parser.ReqHarvest(_prefMgr.getFiarySN(), _flowerContoler.getFlower(Index).getSN());
                    _url = Parser.WEB_URL + "FairyGarden/WMobileFlowerHarvest.aspx";
                }

                // Forced to FULL so the tile stops looking usable while its action is pending;
                // onSpriteChange below redraws it.
                FloorStetus = FloorState.FULL;

                // After the loop this holds the object returned by the last controller in the
                // array. FloorControler later calls Gage.OnStart on it, so that object must carry
                // a Gage component.
                GameObject containerGameObject = null;
                foreach (IControler ctrl in _itemClontrolers)
                {
                    if (ctrl.getTypeComponet() == 0)
                    {
                        containerGameObject = ctrl.Add(_cellIndex, ActionStatus);
                    }
                    else
                    {
                        containerGameObject = ctrl.Add(_cellIndex, ActionStatus);
                    }
                    ctrl.setRecevieObject(this.gameObject, _cellIndex);
                    _actionSprite.enabled = false;
                }
                onSpriteChange();
                // NONE leaves the icon hidden as the loop set it. A harvest goes to INIT instead,
                // which also hides the icon and marks the tile empty.
                FloorCurrent = ActionState.ServerActionState.NONE;
                if (ActionStatus == ActionState.State.HARVEST)
                {
                    FloorCurrent = ActionState.ServerActionState.INIT;
                }
                
                // The proxy is only created here; its POST is sent when this action reaches the
                // head of the controller's queue.
                WebServiceProxy proxy = OnProxyAction();
                FloorContoler.addFloorAction(new FloorAction(Index, containerGameObject, proxy, _paramDic, _url));

               
                // The queue is started only when this action is its sole entry. Otherwise the
                // action ahead starts the next one when its gauge finishes. Example: two quick
                // taps leave counts 1 then 2, so only the first starts the queue.
                if (_floorContoler.isFristActionQueue())
                    _floorContoler.OnFloorActions();
                

                isActive = true;
            }
            else
            {
                // Neither an item nor a free use is left.
                _haveItem.NottingItemToast();
            }
        }
    }

    /// <summary>
    /// Gage 모델이 끝난 후 실행
    /// </summary>
    /// <param name="idx"></param>
    private void OnGaegeFinished(int idx)
    {
        // Drops the head action, assuming the finished gauge belongs to it, then starts the next
        // queued action if there is one.
        _floorContoler.removeFloorAction();
        _floorContoler.OnFloorActions();

        // A harvest removes the flower, returns the tile to INIT and shows an emoticon at the tile
        // with the harvested flower state.
        if (_bDestroyFlower)
        {
            _flowerContoler.destroyFlower(Index);
            FloorCurrent = ActionState.ServerActionState.INIT;
            onSpriteChange();

            GameObject go = NGUITools.AddChild(this.gameObject, _emoticonPrefab);
            Emoticon emo = go.GetComponent<Emoticon>();
            emo.setCellIndex(idx);
            emo.setPostion(this.Position);
            emo.setStateOfEmoticon(_harvestFlowerSate);
            emo.OnAction();
            _bDestroyFlower = false;
        }
        else
        {
            // Any other action only clears the action effects on the flower at this cell.
            _flowerContoler.destroyFlowerEffect(idx);
        }

        if (_bWatch)
        {
            // Watch results are applied now rather than when the reply arrives, so the flower
            // changes as the gauge ends.
            _flowerContoler.renewFlower(_body, Index);
            _body.Clear();
            _bWatch = false;
        }

        // Frees the tile for its next action.
        isActive = false; 
    }


    private void HandleProxyFloorActionOnCompleted(object sender, WebServiceProxyResponseArgs e)
    {
        // The first character of the response text is a status code. '0' is followed by JSON,
        // while '9' and '2' raise popups that move to another scene; other codes only dispose the
        // proxy. On success isActive stays set until the gauge finishes.
        if (e.State == EnumWebServiceProxyState.COMPLETED)
        {
            UDebug.Log(e.Response.text);
            if (e.Response.text[0] == '0')
            {
                // Example: "0{...}" loses its leading digit, leaving JSON that decodes to a
                // Hashtable holding an "Action" table.
                string str = e.Response.text.Remove(0, 1);
                System.Collections.Hashtable _response = (System.Collections.Hashtable)JSON.JsonDecode(str);
                System.Collections.Hashtable _action = _response["Action"] as System.Collections.Hashtable;

                if (_action.ContainsKey("RemainCount") && _action.ContainsKey("ItemID"))
                {
                    // The held-item count shown on screen follows the server's remaining count for
                    // that item.
                    _floorContoler.setHaveItemCount
                        (_action["ItemID"].ToString(), _action["RemainCount"].ToString());
                }

                if (_action.ContainsKey("GetGardenPoint"))
                {
                    _gardenInfomation.addPoint(_action["GetGardenPoint"]);
                }

                // The branch is chosen by the request URL, matching the endpoints picked in
                // OnTouch.
                if (e.Response.url.Contains("WMobileFlowerHarvest"))
                {
                    _harvestFlowerSate = System.Convert.ToByte(_action["FlowerState"]);
                    // The harvest is only flagged here; OnGaegeFinished removes the flower.
                    _bDestroyFlower = true;
                }
                else if (e.Response.url.Contains("WMobileFlowerSeed"))
                {

                    _flowerContoler.addFlower(_action);
                }
                else if (e.Response.url.Contains("WMobileFlowerWater"))
                {
                    //Effect 작동
                    Flower _flower = _flowerContoler.getFlower(Index);

                    if (_action.ContainsKey("ItemID"))
                    {
                        // The reply's ItemID is replaced with the flower's own item ID before
                        // renewFlower, so renewFlower receives the flower's ID rather than the one
                        // the reply carried.
                        _action.Remove("ItemID");
                    }
                    _action.Add("ItemID", _flower.getItemID());
                    _flower.OnSetEffect(ActionState.ServerActionState.WATER);
                    _flowerContoler.renewFlower(_action, Index);
                }
                else if (e.Response.url.Contains("WMobileFlowerFertilizer"))
                {
                    //Effect 작동
                    Flower _flower = _flowerContoler.getFlower(Index);
                    if (_action.ContainsKey("ItemID"))
                    {
                        _action.Remove("ItemID");
                    }
                    _action.Add("ItemID", _flower.getItemID());
                    _flower.OnSetEffect(ActionState.ServerActionState.COMPOST);
                    _flowerContoler.renewFlower(_action, Index);
                }
                else if (e.Response.url.Contains("WMobileFlowerWatch"))
                {
                    _bWatch = true;
                    // The copy is kept until OnGaegeFinished applies it and then clears it.
                    _body = (System.Collections.Hashtable)_action.Clone();
                    
                }
                
            }
            else if (e.Response.text[0] == '9')
            {
                // No popup is created if one named "PopupM1(Clone)" already exists, so repeated
                // replies do not stack popups.
                if (!GameObject.Find("PopupM1(Clone)"))
                {
                    UIPopup popup = UIPopup.makeOneMessagePopupFairy(UError.FAIIRY_INFO_PC_LOGIN);
                    popup.SetClickDelegate(onPopFinished);
                }
            }
            else if (e.Response.text[0] == '2')
            {
                UIPopup popup = UIPopup.makeOneMessagePopupFairy(UError.NOT_LOGIN_ERROR);
                popup.SetClickDelegate(onPopFinishedLogin);
            }

        }
        else if (e.State == EnumWebServiceProxyState.ERROR)
        {
            UDebug.Log(e.Response.error);
            // A failed request frees the tile so it can be used again.
            isActive = false;
        }
        ((WebServiceProxy)sender).Dispose();
    }

    /// <summary>
    /// Popup and toast callbacks ignore their argument and only load a scene.
    /// </summary>
    private void onPopFinished(UIPopupState state)
    {
        Application.LoadLevel("message");
    }

    private void onPopFinishedLogin(UIPopupState state)
    {
        Application.LoadLevel("login");
    }

    private void onToastFinished(UITweener state)
    {
        Application.LoadLevel("message");
    }

    private WebServiceProxy CreateProxy()
    {
        // Each action gets its own proxy component on this tile's object.
        return this.gameObject.AddComponent<WebServiceProxy>();
    }
    private WebServiceProxy OnProxyAction()
    {
        WebServiceProxy proxy = CreateProxy();
        proxy.OnCompleted += HandleProxyFloorActionOnCompleted;

        return proxy;
    }
    #endregion



    /// <summary>
    /// One pending request: the cell, the object whose Gage shows progress, the proxy, the
    /// parameters and the endpoint. FloorControler handles these in queue order.
    /// </summary>
    public class FloorAction
    {
        public int _cellIndex;
        public GameObject _controler;
        public WebServiceProxy _proxy;
        public Dictionary<string, string> _parms;
        public string _url;

        public FloorAction(int cellidx, GameObject controler, WebServiceProxy proxy, Dictionary<string, string> dic, string url)
        {
            _proxy = proxy;
            _cellIndex = cellidx;
            _controler = controler;
            _parms = dic;
            _url = url;
        }
    }

    /// <summary>
    /// NORMAL is 0, the default value, so a new tile starts NORMAL.
    /// </summary>
    public enum FloorState : byte
    {
        NORMAL = 0,
        CLEAR,
        FULL,
    }
}
