/*
 * Runs the loading screen before the garden opens. Start shows a random tip and background and, if
 * the update flag is set, queues a download of the update list. Each row of that list is recorded,
 * and the ItemContainer row also starts a bundle download. Its handler stores the item text and
 * requests garden info, with a 10-second timeout running. A reply with code '0' is stored and the
 * "FairyGarden" scene loads asynchronously while the slider shows progress; other codes open
 * popups or toasts that lead to other scenes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class FairyLoading : MonoBehaviour {

	public UISlider _slider;
	public UISprite _sprite;
	public UILabel _lable;
	private UIPopup _popUp;
	private bool _isLoad = false;
	private PrefsManager _preMgr;

	private AssetUpdateManager _assetUpdateManager;
	/// <summary>
	/// Update files keyed by the CSV's index column; a repeated index makes Add throw.
	/// </summary>
	private Dictionary<int, AssetUpdateManager.UpdateFile> _updateFiles;

	private GameObject _popUpPanel;
	private bool _isPopUp = false;
	private GameObject _popUpPrefab;
	private WWW _asset;

	public FairyLoading () {
		
	}
	
	private void Awake () {
        Screen.SetResolution(Screen.width,Screen.width/3*5,true);
		_preMgr = PrefsManager.Instance;
		_assetUpdateManager = AssetUpdateManager.instance;
	}

	private void Start () {
		_popUpPanel = gameObject;
		_popUpPrefab = Resources.Load (FairyContext.PREFAB_DIR + "FariyPopupLoding") as GameObject;
		_updateFiles = new Dictionary<int, AssetUpdateManager.UpdateFile> ();

		System.Random rand = new System.Random ();
		// Next(6) gives 0 to 5 to pick one of six tips; Next(2) gives 0 or 1 to pick a background.
		int randW = rand.Next (6);
		int randBG = rand.Next (2);

		_lable.text = UError.getGardenLoadWord(randW);

		if (randBG == 0) {
			_sprite.spriteName = "Loading_Back01";
		} else {
			_sprite.spriteName = "Loading_Back02";
		}

		UDebug.Log (_preMgr.getisUpdate ());
		if (_preMgr.getisUpdate ()) {
			// The list is fetched first; OnUpdateListDownload continues the chain when it arrives.
			string updatePath = DownloadManager.UPDATE + "asset_res_update.txt";
			_assetUpdateManager.OnError += OnError;
			_assetUpdateManager.Push (new AssetUpdateManager.Request (updatePath, OnUpdateListDownload, null));
			_assetUpdateManager.Excute ();
		}
	}
	
	private void OnUpdateListDownload (WWW www, AssetUpdateManager.UpdateFile file) {
		string updateFileList = www.text;
		// Each row must have filename, dir, index and ext columns, or the lookups below throw.
		ArrayList updateList =  CSVReader.parsingCSV(updateFileList, ',');
		_preMgr.setUpdateFileCSV(updateFileList);
		foreach (Dictionary<string, string> updateFileData in updateList) {
			AssetUpdateManager.UpdateFile updateFile = new AssetUpdateManager.UpdateFile();
			updateFile.FileName = updateFileData["filename"].ToString();
			updateFile.Dir = updateFileData["dir"].ToString();
			updateFile.Index = Convert.ToInt32( updateFileData["index"]);
			// Every file is given the same current resource version.
			updateFile.Version = _preMgr.getResVersion();
			updateFile.Ext = updateFileData["ext"].ToString();
			// Only the ItemContainer entry is downloaded here; the other entries are only
			// recorded.
			if (updateFile.FileName.Contains("ItemContainer")) {
				_assetUpdateManager.OnError += OnError;
				_assetUpdateManager.Push (new AssetUpdateManager.Request (AssetUpdateManager.UPDATE, OnUpdateFileDownload, updateFile));
				_assetUpdateManager.Excute ();
			}
			_updateFiles.Add (updateFile.Index, updateFile);
		}
	}

	private void OnUpdateFileDownload (WWW www, AssetUpdateManager.UpdateFile file) {
		if (file.FileName.Contains("ItemContainer")) {
			// Started by name so the completion handler can stop it with StopCoroutine("TimeOut").
			StartCoroutine("TimeOut");
			AssetBundle bundle = www.assetBundle; 
			TextAsset buffer = bundle.Load("fairy_garden_Item_mobile") as TextAsset;
			string itemInfo = Encoding.UTF8.GetString(buffer.bytes);
			UDebug.Log (itemInfo);
			// Unload(false) releases the bundle after its text has already been decoded and kept.
			bundle.Unload(false);
			_preMgr.setItemContainer (itemInfo);
			WebServiceProxy proxyInfoSend = CreateProxy();
			proxyInfoSend.OnCompleted += HandleProxyGardenInfoOnCompleted;
			EnumWebServiceProxyState state = proxyInfoSend.POST(
				Parser.WEB_URL + "FairyGarden/WMobileGardenInfo.aspx", 
				string.Empty, 
				PrefsManager.Instance.SessionCookietable(), 
				10, 
				false);
			if (state != EnumWebServiceProxyState.STARTED)
			{
				UDebug.LogError(
					"EnumWebServiceProxyStateERROR" + state);
			}
		}
	}

	/// <summary>
	/// If no completed garden-info reply stops this within 10 seconds, a server error toast is
	/// shown and then the message scene loads.
	/// </summary>
	private IEnumerator TimeOut () {
		yield return new WaitForSeconds(10f);
		Toast toast = new Toast();
		toast.init();
		toast.MakeToast02(gameObject, UError.getEMessage(UError.SERVER_DB_ERROR), onToastFinished);
	}

	private void OnError (string error, AssetUpdateManager.UpdateFile file) {
		UDebug.Log (error);
	}

	private WebServiceProxy CreateProxy()
	{
		return gameObject.AddComponent<WebServiceProxy>();
	}

	//popup 나갈지 여부
	private void Update () {
		if (Input.GetKeyUp (KeyCode.Escape)){
			if (!_isPopUp) {
				_isPopUp = true;
				_popUp = NGUITools.AddChild(_popUpPanel, _popUpPrefab).GetComponent<UIPopup>();
				// This popup goes on the "2DUI" layer.
				_popUp.gameObject.layer = LayerMask.NameToLayer("2DUI");
				_popUp.mainText = UError.getEMessage(UError.FAIIRY_GARDEN_EXIT);
				_popUp.SetClickDelegate(onPopClick);
			}
		}
	}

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

	private void HandleProxyGardenInfoOnCompleted (object sender, WebServiceProxyResponseArgs e) {
		if (e.State == EnumWebServiceProxyState.COMPLETED) {
			// The timeout is stopped for any completed reply, before the code is checked.
			StopCoroutine ("TimeOut");
			Toast toast = new Toast ();
			
			char ResultCode = e.Response.text [0];
			
			if (ResultCode == '0') {
				PrefsManager.Instance.setFiaryInfo (e.Response.text);
				StartCoroutine (StartLoad ("FairyGarden"));
			} else if (ResultCode == '9'){
				UIPopup popup = UIPopup.makeOneMessagePopupFariyLoding(UError.FAIIRY_INFO_PC_LOGIN);
				popup.SetClickDelegate(onPopFinished);
			}else if (ResultCode == '2'){
				UIPopup popup = UIPopup.makeOneMessagePopupFairy(UError.NOT_LOGIN_ERROR);
				popup.SetClickDelegate(onPopFinishedLogin);
			}else {
				toast.init ();
				toast.MakeToast02 (gameObject, UError.getEMessage(UError.FAIIRY_INFO_ERROR), onToastFinished);
			}
		}
		((WebServiceProxy)sender).Dispose();
	}

	private void onPopFinished (UIPopupState state) {
		Application.LoadLevel ("message");
	}
	
	private void onPopFinishedLogin (UIPopupState state) {
		Application.LoadLevel ("login");
	}
	
	private void onToastFinished (UITweener state) {
		Application.LoadLevel ("message");
	}
	
	private IEnumerator StartLoad (string strSceneName) {
		// _isLoad makes sure the scene load starts only once.
		if (!_isLoad) {
			_isLoad = true;
			AsyncOperation loadOperation = Application.LoadLevelAsync (strSceneName);
			
			while(!loadOperation.isDone) {
				// Each frame, load progress from 0 to 1 moves the slider until loading is done.
				_slider.sliderValue = loadOperation.progress;
				yield return true;
			}
		}
	}

	/// <summary>
	/// Waits until the cache is ready, then loads the asset for the given version from the cache or
	/// downloads it; if there is no error, the WWW object is disposed.
	/// </summary>
	private IEnumerator LoadAsset (string path, int version) {
		while (!Caching.ready) {
			yield return null;
		}
		_asset = WWW.LoadFromCacheOrDownload (path, version);
		if (_asset.error != null) {
			UDebug.LogError ("Error");
		} else {
			_asset.Dispose ();
		}
	}
}
