/*
 * Creates one gauge per cell index and handles its end. When a gauge finishes, it sends
 * OnGaegeFinished to the object registered for that index, then drops the gauge and passes the
 * index on to the marker controller. _gages is created in Awake; the receiver table and the marker
 * are set up in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class GageControler : MonoBehaviour , IControler {
	private GameObject _gagePrefab ;
	private IControler _marker ;
	private Dictionary<int, Gage> _gages ; 
	//OnFininshed
	private Dictionary<int,GameObject> _recevieObecjt ;
	public byte getTypeComponet ( ){
		return 0 ;
	}
	void Awake () {
		_gages = new Dictionary<int, Gage>() ;
		_gagePrefab = Resources.Load(FairyContext.PREFAB_DIR + "Gage") as GameObject;
	}	
	void Start () {
		_marker = GameObject.Find("Markers").GetComponent(typeof(IControler)) as IControler; 
		_recevieObecjt = new Dictionary<int,GameObject>() ;
	}

	void Update () {
	
	}	
	//게이지가 끝나면 실행.
	public void OnDispose(int idx){
		// A receiver must already be registered for idx through setRecevieObject: the indexer
		// throws when the key is missing, and RequireReceiver reports an error when nothing
		// handles the message.
		_recevieObecjt[idx].SendMessage("OnGaegeFinished",idx ,SendMessageOptions.RequireReceiver) ;
		_recevieObecjt.Remove(idx) ;
		if(_gages.ContainsKey(idx))
		{
			_gages.Remove(idx) ;
			_marker.OnDispose(idx) ;
		}
	}	
	public GameObject Add(int idx ,ActionState.State state)
	{
		// A second Add for an index that still has a gauge creates nothing and returns null.
		if(!_gages.ContainsKey(idx)){
			Gage gage = (NGUITools.AddChild(this.gameObject,_gagePrefab).GetComponent<Gage>()) ;
			gage.init(idx , this) ;	
			_gages.Add(idx , gage) ;
			return gage.gameObject ;			
		}		
		return null;
	}
	//게이지
	public void setRecevieObject(GameObject go , int idx){
		// Dictionary.Add throws if idx is already registered and that gauge has not finished yet.
		_recevieObecjt.Add(idx,go) ;
	}
}
