/*
 * Sets up the garden scene. Awake forces a 3:5 screen and initialises the position and item
 * containers before any Start runs. Start finds the popup panel, loads the popup prefab and keeps
 * the screen awake. Pressing Escape opens one exit popup, and the _isPopUp flag stops a second one
 * opening.
 */
using UnityEngine;

public class FairyInstanceMgr : MonoBehaviour {
	
	private UIPopup _popUp;
	private GameObject _popUpPanel;
	private bool _isPopUp = false;
	private GameObject _popUpPrefab;
	
	public FairyInstanceMgr () {
		
	}
	
	private void Awake () {
        // Integer division: a width of 720 gives a height of 1200, and so does 721, since 721/3 is
        // 240.
        Screen.SetResolution(Screen.width,Screen.width/3*5,true);
		PositionContainer.Instance.init ();
		ItemContainer.Instance.init ();
	}
	
	private void Start () {
		_popUpPanel = GameObject.Find ("ExUiPanel");
		_popUpPrefab = Resources.Load (FairyContext.PREFAB_DIR + "FariyPopup") as GameObject;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	/// <summary>
	/// Cancel destroys the popup; any other state only clears the flag, and submit also loads the
	/// message scene.
	/// </summary>
	private void onPopClick (UIPopupState state) {
		if (state == UIPopupState.CANCEL) {
			_isPopUp = false;
			NGUITools.Destroy(_popUp.gameObject);
		} else {
			_isPopUp = false;
			if (state.Equals(UIPopupState.SUBMIT)) {
				Application.LoadLevel("message");
			}
		}
	}
	
	private void Update () {
		if (Input.GetKeyUp (KeyCode.Escape)){
			if (!_isPopUp) {
				_isPopUp = true;
				_popUp = NGUITools.AddChild(_popUpPanel, _popUpPrefab).GetComponent<UIPopup>();
				_popUp.gameObject.layer = LayerMask.NameToLayer("ExUI");
				_popUp.mainText = UError.getEMessage(UError.FAIIRY_GARDEN_EXIT);
				_popUp.SetClickDelegate(onPopClick);
			}
		}
	}

}
