/*
 * Creates bee objects at distinct random floor cells so that their number matches the bug count in
 * the stored garden JSON, and passes single touches on them to the touched bee. Awake prepares the
 * list, the position container and the prefab. Start spawns the first set through iniBee and
 * subscribes to touch-up events. An OnFairyGardenRenewal message runs doRenewBee, which adds only
 * the missing bees. DistroyBee removes a bee from both the list and the scene, and touches reach a
 * bee only while the checkbox flag set in OnActivate is on.
 */
using UnityEngine;
using System.Collections;
using System;

public class BeeContoler : MonoBehaviour {
	
	private GameObject _beePrefab;
	/// <summary>
	/// Spawned bee GameObjects; their count is compared with the stored bug count to decide how
	/// many to add.
	/// </summary>
	private ArrayList _bees; 
	private PositionContainer _positionMgr;
	private bool _isSelect;
	private PrefsManager _prefsMgr;
	
	public BeeContoler(){
	}
	
	void Start () {
		iniBee ();
		initTouch ();
	}
	
	private void Awake ()
	{		
		_bees = new ArrayList ();
		_positionMgr = PositionContainer.Instance;
		_beePrefab = Resources.Load ( FairyContext.PREFAB_DIR + "Bee") as GameObject;
	}
	
	private void OnActivate (GameObject go) {
		_isSelect = go.GetComponent<UICheckbox>().isChecked;
	}
		
	private void doRenewBee () {
		_prefsMgr = PrefsManager.Instance;
		// The stored server reply starts with a one-character result code, so the JSON begins at
		// the second character.
		string json = _prefsMgr.getFiaryInfo().Remove(0, 1);
		Hashtable result = (Hashtable)JSON.JsonDecode(json);
		Hashtable gardenInfo = result ["GardenInfo"] as Hashtable;
		int BugCount = Convert.ToInt32(
				gardenInfo ["BugCount"]);
		// For example, a bug count of 5 with 3 bees gives 2 new bees; a gap of zero or less adds
		// nothing and removes no bee.
		int gapOfBugCount = BugCount - _bees.Count;
		
		if (gapOfBugCount > 0){
			// Existing bees' cells go in first so that new cells cannot repeat them.
			ArrayList indexs = new ArrayList ();
			ArrayList floors = _positionMgr.FloorPostions;
			foreach (GameObject bee in _bees) {
				indexs.Add(bee.GetComponent<Bee>().Index);
			}
			int randomPostionIdx = 0;
			// Random.Range with ints excludes 30, so cells are 0 to 29, and the loop can only end
			// while the bug count is at most 30.
			while (indexs.Count < BugCount ) {
				randomPostionIdx = UnityEngine.Random.Range (0, 30);
				if (!indexs.Contains (randomPostionIdx)) {
					indexs.Add (randomPostionIdx);
				}
			}
			
			// Drops the existing cells added first, leaving only the new ones: existing [4,17]
			// with a bug count of 4 might give [4,17,9,22], then [9,22].
			indexs.RemoveRange (0, _bees.Count);
			
			randomPostionIdx = 1;
			
			foreach (int cell in indexs) {
				GameObject bee = NGUITools.AddChild(gameObject, _beePrefab);
				// Cell 7 gives "Bee07"; On_TouchUp recognises bees by the "Bee" part of the name.
				bee.name = "Bee" + string.Format ("{0:00}",cell);
				Bee script = bee.GetComponent<Bee>();
				script.setContoler(this);
				// Floor positions are indexed by cell number, so the container needs an entry for
				// every cell from 0 to 29.
				script.setPostion( ((PositionContainer.FloorPostion)floors[cell]).Postion);
				script.Index = cell;
				_bees.Add(bee);
				randomPostionIdx ++;
			}
		}
	}
	
	public void DistroyBee (GameObject bee) {
		// Removing the bee from the list first means a later renewal counts only live bees and
		// refills the gap.
		_bees.Remove (bee);
		Destroy (bee);
		UDebug.Log (_bees.Count);
	}
	
	/// <summary>
	/// Receives the message FairyGardenInfoMation broadcasts after it stores fresh garden info.
	/// </summary>
	private void OnFairyGardenRenewal () {
		doRenewBee ();
	}
	
	private void initTouch () {
		EasyTouch.On_TouchUp += On_TouchUp;
	}
	
	/// <summary>
	/// Unsubscribes from the static EasyTouch event so it does not keep calling this destroyed
	/// controller.
	/// </summary>
	void OnDestroy () {
		EasyTouch.On_TouchUp -= On_TouchUp;
	}
	
	private void On_TouchDown(Gesture gesture){
	}

	private void On_TouchUp(Gesture gesture) {
		if(gesture != null 
				&& gesture.touchCount  == 1 
				&& gesture.pickObject != null 
				&& _isSelect 
				&& gesture.pickObject.name.Contains("Bee")){
			int count = Convert.ToInt32(gesture.pickObject.name.Replace("Bee", string.Empty));
			Bee bee = gesture.pickObject.GetComponent<Bee>();
			bee.OnTouchUp();
		}
	}
	
	
	/// <summary>
	/// Called once from Start; unlike doRenewBee, it has no existing cells to avoid and spawns the
	/// full bug count.
	/// </summary>
	public void iniBee (){
		_prefsMgr = PrefsManager.Instance;
		string json = _prefsMgr.getFiaryInfo().Remove(0, 1);
		Hashtable result = (Hashtable)JSON.JsonDecode(json);
		Hashtable gardenInfo = result ["GardenInfo"] as Hashtable;
		int BugCount = Convert.ToInt32(
				gardenInfo ["BugCount"]);
		
		
		ArrayList indexs = new ArrayList ();
		ArrayList floors = _positionMgr.FloorPostions;
		
		
		int randomPostionIdx = 0;
		while (indexs.Count < BugCount ) {
			randomPostionIdx = UnityEngine.Random.Range (0, 30);
			if (!indexs.Contains (randomPostionIdx)) {
				indexs.Add (randomPostionIdx);
			}
		}
		randomPostionIdx = 1;
		
		foreach (int cell in indexs) {
			GameObject bee = NGUITools.AddChild(gameObject, _beePrefab);
			bee.name = "Bee" + string.Format ("{0:00}",cell);
			Bee script = bee.GetComponent<Bee>();
			script.setContoler(this);
			script.setPostion( ((PositionContainer.FloorPostion)floors[cell]).Postion);
			script.Index = cell;
			_bees.Add(bee);
			randomPostionIdx ++;
		}
	}
	
	
	void Update () {
		
	}
	
	
}
