/*
 * Keeps one Flower object per garden cell and keeps each cell's Floor in step with its flower.
 * Awake loads the flower prefab, finds the floors and the shared managers, and starts the asset
 * bundle download. initFlower and doRenewFlower decode the stored fairy info (JSON) and build or
 * refresh flowers from its FlowerInfo array. addFlower and renewFlower do the same from a single
 * table. Each flower gets its cell position from PositionContainer and sets the matching Floor's
 * state and action sprite. OnFlowerRenewal posts a flower info request for one cell to the web
 * service.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class FlowerContoler : MonoBehaviour {

	private GameObject _flowerPrefab ;
	/// <summary>
	/// Holds every flower created here; getFlower, destroyFlower and destroyFlowerEffect find a
	/// flower by a linear scan that compares its cell index.
	/// </summary>
	private List<Flower> _flowers ;
	private PositionContainer _positionMgr ;
	private PrefsManager _prefsMgr ;
	private FloorControler _floorControler ;
	private AssetUpdateManager _assetUpdateManager ;
	/// <summary>
	/// Stays null until OnUpdateFileDownload runs, so flowers built before the download finishes
	/// get null from setAsset; OnDestroy unloads it with Unload(false), which keeps assets already
	/// loaded from it.
	/// </summary>
	private AssetBundle _assetBundle ;	
	void Awake () {
		_flowers = new List<Flower>() ;
		_positionMgr = PositionContainer.Instance ;
		_flowerPrefab = Resources.Load(FairyContext.PREFAB_DIR + "Flower") as GameObject;
		_floorControler = GameObject.Find("Floors").GetComponent<FloorControler>();
		_assetUpdateManager = AssetUpdateManager.instance ;
		_prefsMgr = PrefsManager.Instance ;
		// Called in Awake so the bundle download starts before any flower is built.
		setAtlas() ;
	}
	private void setAtlas(){
		// Each CSV row becomes a dictionary keyed by column header; a row without a filename, dir,
		// index or ext column makes the lookups below throw.
		ArrayList info = CSVReader.parsingCSV(PrefsManager.Instance.getUpdateFileCSV(),',') ;
		foreach(Dictionary<string,string> dic in info)
		{
			AssetUpdateManager.UpdateFile updateFile = new AssetUpdateManager.UpdateFile();
			updateFile.FileName = dic["filename"].ToString() ;
			updateFile.Dir = dic["dir"].ToString() ;
			updateFile.Index = Convert.ToInt32(dic["index"]) ;
			updateFile.Version = PrefsManager.Instance.getResVersion() ;
			updateFile.Ext = dic["ext"].ToString() ;
			// Only rows whose file name contains "Flower" are queued, and each such row adds
			// another OnError subscription and runs its own request.
			if( updateFile.FileName.Contains("Flower") == true)
			{
				_assetUpdateManager.OnError += new AssetUpdateManager.DownloadErrorDelegate(OnError); 
				_assetUpdateManager.Push(new AssetUpdateManager.Request(AssetUpdateManager.UPDATE,new AssetUpdateManager.DownloadDelegate(OnUpdateFileDownload),updateFile));
				_assetUpdateManager.Excute();	
			}
		}
	}
	private void OnUpdateFileDownload(WWW www , AssetUpdateManager.UpdateFile file){
		if(file.FileName.Contains("Flower"))
		{
			// A later matching download replaces this reference.
			_assetBundle = www.assetBundle ;
		}
	}
	void OnDestroy(){
		if(_assetBundle != null)
			_assetBundle.Unload(false) ;
		// Removing a newly built delegate still works, because delegates compare equal when their
		// target and method are the same; one subscription is removed per call.
		_assetUpdateManager.OnError -= new AssetUpdateManager.DownloadErrorDelegate(OnError);
	}
	private void OnError(string error, AssetUpdateManager.UpdateFile file){
		UDebug.Log(error) ;
	}
	//캐릭터의 정보를 받아와 다시 뿌려준다.
	private void doRenewFlower(){
		// Drops the first character of the stored text before decoding; the rest must decode to an
		// object with a FlowerInfo array, or the casts below throw.
		string json = _prefsMgr.getFiaryInfo().Remove(0, 1);
		//Json으로 파싱
		Hashtable result = (Hashtable)JSON.JsonDecode(json);
		ArrayList flowerInfo = (ArrayList)result["FlowerInfo"];
		foreach (Hashtable sub in flowerInfo) {		
			int idx = Convert.ToInt32 (sub ["CellIndex"]);
			// A flower that already exists at this CellIndex is updated in place; otherwise the
			// else branch creates one.
			Flower flower = getFlower (idx);
			if (flower != null) {				
				flower.setItemID(sub["ItemID"]);				
				flower.setSN(sub["FlowerSN"]);
				flower.setGrade(sub["Grade"]);
				flower.setAsset(_assetBundle) ;
				flower.setGrowPoint(sub["GrowPoint"]);
				flower.setActionState(sub["ActionState"]);	
				Floor floor = _floorControler.getFloor(flower.getCell());
				floor.FloorCurrent = ActionState.CurrentState(flower.getActionState());
				// The sprite is only ever enabled here, never disabled, for any state except 255
				// and 3.
				if(flower.getActionState()!= 255 && flower.getActionState() != 3)
				{
					floor._actionSprite.enabled = true ;
				}
				floor.onSpriteChange();
				// Runs after all setters and the floor update so that initFlower sees the final
				// values.
				flower.initFlower() ;
			} else {
				GameObject flowerObject = NGUITools.AddChild (this.gameObject, _flowerPrefab);
				// For a numeric CellIndex of 7 the name becomes "Flower07".
				flowerObject.name = "Flower" + string.Format ("{0:00}", sub ["CellIndex"]);
				flower = flowerObject.GetComponent<Flower> ();
				flower.setCell (sub ["CellIndex"]);
				flower.setItemID (sub ["ItemID"]);				
				flower.setSN(sub["FlowerSN"]);
				flower.setAsset(_assetBundle) ;
				flower.setGrade(sub["Grade"]);
				flower.setGrowPoint(sub["GrowPoint"]);
				flower.setActionState(sub["ActionState"]);	
				
				PositionContainer.FloorPostion pos = _positionMgr.getPosition(flower.getCell()) ;				
				Floor floor = _floorControler.getFloor(flower.getCell());
				floor.FloorCurrent = ActionState.CurrentState(flower.getActionState());
				if(flower.getActionState()!= 255 && flower.getActionState() != 3)
				{
					floor._actionSprite.enabled = true ;
				}
				floor.onSpriteChange();
				// Uses the position PositionContainer stores for this cell.
				flower.Position = pos.Postion;
				flower.initFlower() ;
				_flowers.Add(flower) ;
			}
		}
	}
	public void renewFlower(Hashtable table , int cellindx){
		// Needs a flower already at cellindx; getFlower returns null otherwise and the next line
		// throws.
		Flower flower = getFlower(cellindx) ;
		flower.setItemID(table["ItemID"]);				
		flower.setSN(table["FlowerSN"]);
		flower.setGrade(table["Grade"]);
		flower.setAsset(_assetBundle) ;
		flower.setGrowPoint(table["GrowPoint"]);
		// The action state is always reset to "255", the same value the sprite check below
		// excludes, whatever the table holds.
		flower.setActionState("255");	
        Floor floor = _floorControler.getFloor(flower.getCell());
        floor.FloorCurrent = ActionState.CurrentState(flower.getActionState());
        if (flower.getActionState() != 255 && flower.getActionState() != 3)
        {
            floor._actionSprite.enabled = true;
        }
        floor.onSpriteChange();
        flower.initFlower();
    }
    //꽃을 추가한다.
    public void addFlower(Hashtable table)
    {
        // No check for an existing flower at this cell: a second call adds another object, and
        // getFlower keeps returning the first one.
        GameObject flowerObject = NGUITools.AddChild(this.gameObject, _flowerPrefab);
        flowerObject.name = "Flower" + string.Format("{0:00}", table["CellIndex"]);
        Flower flower = flowerObject.GetComponent<Flower>();
        flower.setCell(table["CellIndex"]);
        // Reads the "FlowerItemID" key, while the JSON paths read "ItemID".
        flower.setItemID(table["FlowerItemID"]);
        flower.setSN(table["FlowerSN"]);
        flower.setGrade(table["Grade"]);
        flower.setGrowPoint(table["GrowPoint"]);
        flower.setAsset(_assetBundle);
        flower.setActionState("255");

        PositionContainer.FloorPostion pos = _positionMgr.getPosition(flower.getCell());
        Floor floor = _floorControler.getFloor(flower.getCell());
        floor.FloorCurrent = ActionState.CurrentState(flower.getActionState());
        if (flower.getActionState() != 255 && flower.getActionState() != 3)
        {
            floor._actionSprite.enabled = true;
        }
        floor.onSpriteChange();
        flower.Position = pos.Postion;
        flower.initFlower();
        _flowers.Add(flower);
    }
    public Flower getFlower(int idx)
    {
        // Returns the first flower whose cell matches idx, or null if none does.
        foreach (Flower flower in _flowers)
        {
            if (flower.getCell() == idx)
            {
                return flower;
            }
        }
        return null;
    }
    //꽃을 없에준다.
    public void destroyFlower(int idx)
    {
        // Keeps the last match; with no match, Remove(null) finds nothing and no object is
        // destroyed.
        Flower tmp = null;
        foreach (Flower flower in _flowers)
        {
            if (flower.getCell() == idx)
            {
                tmp = flower;
            }
        }
        _flowers.Remove(tmp);
        if (tmp != null)
        {
            Destroy(tmp.gameObject);
        }
    }
    public void destroyFlowerEffect(int idx)
    {
        // Needs a flower at idx. The flower stays in _flowers; only its destroy effect is
        // triggered.
        Flower tmp = null;
        foreach (Flower flower in _flowers)
        {
            if (flower.getCell() == idx)
            {
                tmp = flower;
            }
        }
        tmp.OnDestroyEffect();
    }
    //시작전 꽃을 초기화 시켜준다.
    public void initFlower()
    {
        // Decodes the same way as doRenewFlower but always creates new flowers without looking for
        // existing ones and without calling onSpriteChange, so it fits a single call before play
        // starts.
        string json = _prefsMgr.getFiaryInfo().Remove(0, 1);
        //Json으로 파싱
        Hashtable result = (Hashtable)JSON.JsonDecode(json);
        ArrayList flowerInfo = (ArrayList)result["FlowerInfo"];
        ArrayList positions = _positionMgr.FloorPostions;
        foreach (Hashtable sub in flowerInfo)
        {
            GameObject flowerObject = NGUITools.AddChild(this.gameObject, _flowerPrefab);
            flowerObject.name = "Flower" + string.Format("{0:00}", sub["CellIndex"]);
            Flower flower = flowerObject.GetComponent<Flower>();
            flower.setCell(sub["CellIndex"]);
            flower.setItemID(sub["ItemID"]);
            
            flower.setSN(sub["FlowerSN"]);
            flower.setGrade(sub["Grade"]);
            flower.setGrowPoint(sub["GrowPoint"]);
            flower.setAsset(_assetBundle);
            flower.setActionState(sub["ActionState"]);

            PositionContainer.FloorPostion pos = _positionMgr.getPosition(flower.getCell());
            Floor floor = _floorControler.getFloor(flower.getCell());
            floor.FloorCurrent = ActionState.CurrentState(flower.getActionState());
            if (flower.getActionState() != 255 && flower.getActionState() != 3)
            {
                floor._actionSprite.enabled = true;
            }
            flower.Position = pos.Postion;
            flower.initFlower();
            _flowers.Add(flower);
        }
    }
    public void OnFairyGardenRenewal()
    {
        doRenewFlower();
    }
    
    void Start()
    {        
    }
    void Update()
    {
    }
    public void OnFlowerRenewal(int cellidx)
    {
        FlowerMoveMent(cellidx) ;
    }
    private void FlowerMoveMent(int cellidx){
        // Each request adds a new WebServiceProxy component to this GameObject; the completion
        // handler disposes it.
        WebServiceProxy proxy  = CreateProxy();
        proxy.OnCompleted += new WebServiceProxyResponse(HandleProxyFlowerInfoOnCompleted);
        UDebug.Log(cellidx);
        Flower flower = getFlower(cellidx) ;
        Parser parser = new Parser();
        // Built from the fairy SN and this flower's SN, so a flower must exist at cellidx.
        Dictionary<string, string> jsonTable = parser.ReqFlowerInfo(PrefsManager.Instance.getFiarySN(), flower.getSN());

        EnumWebServiceProxyState state = proxy.POST(Parser.WEB_URL+"FairyGarden/WMobileFlowerInfo.aspx", jsonTable, PrefsManager.Instance.SessionCookietable(), 10f, false);
        // When the POST doesn't report STARTED, the failure is only logged.
        if (state != EnumWebServiceProxyState.STARTED) {
            UDebug.LogError("EnumWebServiceProxyStateERROR" + state);
        }
        
    }
    private void HandleProxyFlowerInfoOnCompleted(object sender, WebServiceProxyResponseArgs e ) {
        // Only logs on COMPLETED; the response is not applied to any flower here. The proxy is
        // disposed whatever the state.
        if (e.State == EnumWebServiceProxyState.COMPLETED) {
            UDebug.Log("flower renew");
        }
        (sender as WebServiceProxy).Dispose();
    }

    private WebServiceProxy CreateProxy() {
        return this.gameObject.AddComponent<WebServiceProxy>();
    }
}
