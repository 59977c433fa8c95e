using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Controler of the garden's "Markers" object: while a cell's action runs, a marker over the cell
/// shows the action's icon in place of the floor's own; GageControler removes it when the gauge
/// ends.
/// </summary>
public class MarkerControler : MonoBehaviour , IControler {
	private GameObject _markerPrefab ;
	private Dictionary<int, GameObject> _markers ;

	public byte getTypeComponet ( ){
		return 1 ;
	}
	void Awake () {
		_markers = new Dictionary<int, GameObject>() ;
		_markerPrefab = Resources.Load(FairyContext.PREFAB_DIR + "Marker") as GameObject;
	}

	public void OnDispose(int idx){
		if(_markers.ContainsKey(idx))
		{
			Destroy(_markers[idx]) ;
			_markers.Remove(idx) ;
		}
	}
	public GameObject Add(int idx ,ActionState.State state)
	{
		if(_markers.ContainsKey(idx))
			return null;
		GameObject marker = NGUITools.AddChild(this.gameObject, _markerPrefab) ;
		marker.name = "Marker" + string.Format("{0:00}", idx) ;
		marker.transform.localPosition = PositionContainer.Instance.getPosition(idx).Postion + new Vector3(-1, 45, -6f) ;
		UISprite sprite = marker.GetComponentInChildren<UISprite>() ;
		ActionState.ServerActionState action = ActionState.ActionStateToServerState(state) ;
		if(action == ActionState.ServerActionState.WATER)
			sprite.spriteName = "Icon_Water" ;
		else if(action == ActionState.ServerActionState.WATCH)
			sprite.spriteName = "Icon_Watch" ;
		else if(action == ActionState.ServerActionState.COMPOST)
			sprite.spriteName = "Icon_Compost" ;
		else
			sprite.enabled = false ;
		_markers.Add(idx, marker) ;
		return marker ;
	}
	// Only the gauge tells the floor that the action is over.
	public void setRecevieObject(GameObject go , int idx){
	}
}
