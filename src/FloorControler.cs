/*
 * Builds one Floor per entry of PositionContainer.FloorPostions and routes EasyTouch touches and
 * tool-checkbox changes to those floors. Touch handlers turn the picked object's name into a list
 * index, so list position must equal each floor's Index. It also owns the queue of pending
 * FloorActions: OnFloorActions starts the head action's gauge and sends its POST. Floor calls
 * removeFloorAction and then OnFloorActions when that gauge finishes, so requests go out one at a
 * time in queue order.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FloorControler : MonoBehaviour
{
    #region Member Variable
    private GameObject _floorPrefab;
    private PositionContainer _PositionMgr;
    private List<Floor> _floors;
    /// <summary>
    /// Last tool chosen through a checked checkbox; it is not reset when a checkbox is unchecked.
    /// </summary>
    private ActionState.State _state = ActionState.State.NONE;
    /// <summary>
    /// Head is the action in progress; it stays in the queue until removeFloorAction.
    /// </summary>
    private Queue<Floor.FloorAction> _queueAction;
    public HaveItemControler _haveitemControler;
    
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// 전체 initailze
    /// </summary>
    private void Awake()
    {
        _floors = new List<Floor>();
        _PositionMgr = PositionContainer.Instance;
        _floorPrefab = Resources.Load(FairyContext.PREFAB_DIR + "Floor") as GameObject;

    }

    private void Start()
    {
        initFloor();
        initTouch();
    }

    /// <summary>
    /// EasyTouch events are static, so the handlers are removed to stop them calling this destroyed
    /// controller.
    /// </summary>
    private void OnDestroy()
    {
        EasyTouch.On_TouchStart -= On_TouchDown;
        EasyTouch.On_TouchUp -= On_TouchUp;
    }
   #endregion


    #region Logic Method
    public void addFloorAction(Floor.FloorAction action)
    {
        // The queue exists only after Start has run initFloor.
        _queueAction.Enqueue(action);
    }

    private void initListener()
    {
    }
    
    public void setHaveItemCount(string itemid,string count)
    {
        // The item ID arrives as text from the server reply and is parsed to an int; the count is
        // passed on as text.
        _haveitemControler.setItemCount(Convert.ToInt32(itemid),count);
    }
   #endregion

    #region Touch Method
    /// <summary>
    /// Touch에 대한 Delegate 연결
    /// </summary>
    private void initTouch()
    {
        EasyTouch.On_TouchStart += On_TouchDown;
        EasyTouch.On_TouchUp += On_TouchUp;
    }
    /// <summary>
    /// Floor인경우만 해당
    /// </summary>
    /// <param name="gesture"></param>
    private void On_TouchDown(Gesture gesture)
    {
        if (gesture != null && gesture.touchCount == 1 && gesture.pickObject != null )
        {
            // Names containing "Sprite" or "Bee", and the name "NULL", belong to non-tile objects.
            // Any other picked name must be numeric, or Convert.ToInt32 throws FormatException.
            if (gesture.pickObject.name.Contains("Sprite") || gesture.pickObject.name.Equals("NULL") || gesture.pickObject.name.Contains("Bee"))
                return;
        
            int _pickObjectToCell = Convert.ToInt32(gesture.pickObject.name);
            OnFloorTouch(_pickObjectToCell, gesture, true);
        }
    }

    private void On_TouchUp(Gesture gesture)
    {
        if (gesture != null && gesture.pickObject != null && gesture.touchCount == 1 )
        {
            if (gesture.pickObject.name.Contains("Sprite") || gesture.pickObject.name.Equals("NULL") || gesture.pickObject.name.Contains("Bee"))
                return;
            int _pickObjectToCell = Convert.ToInt32(gesture.pickObject.name);
            OnFloorTouch(_pickObjectToCell, gesture, false);
        }
    }
    #endregion

    #region Floor Logic

    #region Floor
    private void initFloor()
    {
        _queueAction = new Queue<Floor.FloorAction>();
        ArrayList _postions = _PositionMgr.FloorPostions;
        foreach (PositionContainer.FloorPostion _postion in _postions)
        {
            GameObject go = NGUITools.AddChild(this.gameObject, _floorPrefab);
            // Index 7 gives "Floor07"; Floor.Start later copies this name to the sprite.
            go.name = "Floor" + string.Format("{0:00}", _postion.Index);
            Floor floor = go.GetComponent<Floor>();
            floor.Index = _postion.Index;
            floor.Position = _postion.Postion;
            floor.FloorContoler = this;

            // The list order follows FloorPostions, so positions must list indexes 0 to n-1 in
            // order for _floors[idx] to find the right floor.
            addFloor(floor);
        }
    }

    public void OnFloorActions()
    {
        // Does nothing while the queue is empty, so calling it after the last action is removed is
        // harmless.
        if ((_queueAction != null && _queueAction.Count > 0))
        {
            StartCoroutine(OnFloorActionChecking());
        }
    }
    public bool isFristActionQueue()
    {
        // True right after an action is added to an empty queue, which is when Floor starts
        // processing.
        return (_queueAction.Count == 1) ? true : false;
    }
    private IEnumerator OnFloorActionChecking()
    {
        
        // Peeks instead of dequeuing; the head action stays queued while its request and gauge
        // run.
        Floor.FloorAction _action = _queueAction.Peek();
        _action._controler.GetComponent<Gage>().OnStart();
        // The session cookies from PrefsManager go with every request.
        _action._proxy.POST(_action._url, _action._parms,PrefsManager.Instance.SessionCookietable());
        yield return null;
    }
    public void removeFloorAction()
    {
        _queueAction.Dequeue();
    }
  
    public bool isActiveFloorAction(int idx)
    {
        // Reports whether any queued action, running or waiting, targets the given cell.
        foreach (Floor.FloorAction action in _queueAction)
        {
            if (action._cellIndex == idx)
                return true;
        }
        return false;
    }

    private void addFloor(Floor floor)
    {
        _floors.Add(floor);
    }
    public Floor getFloor(int idx)
    {
        return _floors[idx];
    }

    private bool isActiveFloor()
    {
        bool floorActive = false;

        // True when at least one floor has a pending action.
        foreach (Floor f in _floors)
        {
            if(f.isActive)
                floorActive = true;
        }
        
        return floorActive;
    }

    /// <summary>
    /// 이벤트 콜은 해당 Floor이순간 드레그 되었다 인지 알아야함.
    /// </summary>
    private void OnFloorTouch(int idx, Gesture gesture, bool isDown)
    {
        if (gesture != null && gesture.pickObject != null && gesture.touchCount == 1)
        {
            // An index outside the list throws ArgumentOutOfRangeException.
            Floor floor = _floors[idx];

            // Container makes sure the picked object is this floor's own touch child before the
            // touch is forwarded.
            if (floor!=null && floor.Container(gesture))
            {
                floor._touchEventHandler.Invoke(gesture, isDown);
            }
        }
    }
    #endregion

    #region Action
    private void OnActivate(GameObject go)
    {
        // A checked box maps its object name to a tool and sends that tool to every floor. An
        // unchecked box sends NONE, so every floor returns to its idle look.
        bool isChecked = go.GetComponent<UICheckbox>().isChecked;

        if (isChecked)
        {
            _state = ActionState.SeleteNameToActionState(go.name);
            
            foreach (Floor floor in _floors)
            {
                floor._stateEventHandler(go, _state);
            }
        }
        else
        {
            foreach (Floor floor in _floors)
            {
                floor._stateEventHandler(go, ActionState.State.NONE);
            }
        }
    }
   
   
    #endregion

    #endregion
}
