// Jobs 13 and 14: the garden's loading level and the fairy garden, entered as the bottom menu's
// garden entry does (FairyLoad after login), against the server stand-in's garden pages.
using System.Linq;
using UnityEngine;
using Xunit;
using static Harness;

public class GardenTests
{
	/// <summary>
	/// Loads FairyLoad directly after login and waits for FairyGarden. It then waits until flowers
	/// have spawned and the top nick is filled, which means the garden info has been applied.
	/// </summary>
	static void ToGarden(string id)
	{
		ToLogin();
		LogIn(id);
		Application.LoadLevel("FairyLoad");
		Until(() => Application.loadedLevelName == "FairyGarden");
		Until(() => GameObject.Find("Flowers").transform.childCount > 0 && Label("TopInfo/Nick") != "");
	}

	/// <summary>
	/// Unlike FriendTests' Text, this throws when the object is missing, so it is used only where
	/// the object must exist.
	/// </summary>
	static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }
	/// <summary>
	/// The cell is formatted to two digits, so cell 7 reads Floor07/Floor07.
	/// </summary>
	static string Tile(int cell) { return GameObject.Find("Floor" + cell.ToString("00") + "/Floor" + cell.ToString("00")).GetComponent<UISprite>().spriteName; }
	/// <summary>
	/// The touched object is named by the plain number: cell 7 touches Floor07/Floor07/7.
	/// </summary>
	static void Touch(int cell) { Do("touch Floor" + cell.ToString("00") + "/Floor" + cell.ToString("00") + "/" + cell); }

	/// <summary>Opens the item panel and waits until the remaining counts are in and it has slid in.</summary>
	static void OpenItems()
	{
		Do("click BtnGardenManage");
		// Waits for the panel's exact open position; closing it later waits for x = 308 instead.
		Until(() => GameObject.Find("ItemPanel").transform.localPosition == new Vector3(-171, -354, 0));
	}

	[Fact]
	public void LoadingStoresTheItemsAndInfoThenOpensTheGarden()
	{
		ToLogin();
		LogIn("tester");
		Application.LoadLevel("FairyLoad");
		// Waits for FairyLoad first, so the loading screen's word and background can be read
		// before it moves on.
		Until(() => Application.loadedLevelName == "FairyLoad");
		Engine.Frame();
		Assert.NotEqual("", Label("Word"));
		Assert.StartsWith("Loading_Back0", GameObject.Find("Background").GetComponent<UISprite>().spriteName);
		Until(() => Application.loadedLevelName == "FairyGarden");
		// After the garden opens, the item list, update file list and garden info are stored with
		// the headers shown.
		Assert.StartsWith("mobileno,pcno,name", PrefsManager.Instance.getItemContainer());
		Assert.StartsWith("filename,dir,index,ext", PrefsManager.Instance.getUpdateFileCSV());
		Assert.StartsWith("0{\"GardenInfo\"", PrefsManager.Instance.getFiaryInfo());
	}

	[Fact]
	public void LeavingDuringLoadingStaysOnTheMainScreen()
	{
		ToLogin();
		LogIn("tester");
		Application.LoadLevel("FairyLoad");
		Until(() => Application.loadedLevelName == "FairyLoad");
		// Escape during loading brings up the loading popup, and its Submit leaves for the message
		// level.
		Do("key Escape");
		Until(() => GameObject.Find("FariyPopupLoding(Clone)/Message") != null && Label("FariyPopupLoding(Clone)/Message") != "");
		Do("click FariyPopupLoding(Clone)/Submit");
		Until(() => Application.loadedLevelName == "message");
		// The downloads outlive the level: their late callback on the destroyed loader stops at its first use.
		Do("wait 2");
		Assert.Equal("message", Application.loadedLevelName);
		Assert.IsType<MissingReferenceException>(Assert.Single(Engine.Errors));
		Engine.Errors.Clear();
	}

	[Fact]
	public void LoadingWithoutAGardenOrLoginGivesItsPopup()
	{
		ToLogin();
		LogIn("noisy");
		Application.LoadLevel("FairyLoad");
		// "noisy" has no garden, so the load answers with FAIIRY_INFO_PC_LOGIN.
		Assert.Equal(UError.getEMessage(UError.FAIIRY_INFO_PC_LOGIN), PopupText());
		// The answer came in time: no time-out toast 10 s later.
		Time.timeScale = 20f;
		Do("wait 0.8");
		Time.timeScale = 1f;
		Assert.Equal("FairyLoad", Application.loadedLevelName);
		Assert.Null(GameObject.Find("Toast_02(Clone)"));
		ClosePopup();
		Until(() => Application.loadedLevelName == "message");

		// The real session is restored right after the popup appears, so later steps and tests use
		// a valid session again.
		string session = PrefsManager.Instance.Session;
		PrefsManager.Instance.Session = "SessionId=gone";
		Application.LoadLevel("FairyLoad");
		Assert.Equal(UError.getEMessage(UError.NOT_LOGIN_ERROR), PopupText());
		PrefsManager.Instance.Session = session;
		ClosePopup();
		Until(() => Application.loadedLevelName == "login");
	}

	[Fact]
	public void GardenShowsItsInfoAndWatersAFlower()
	{
		ToGarden("friend");
		Assert.Equal("Friendly", Label("TopInfo/Nick"));
		Assert.Equal("1,200", Label("TopInfo/Point"));
		Assert.Equal(30, GameObject.Find("Floors").transform.childCount);
		Assert.Equal(5, GameObject.Find("Flowers").transform.childCount);
		Assert.Equal(3, GameObject.Find("Bees").transform.childCount);
		// "friend" has 30 floor cells, 5 flowers and 3 bees.
		Assert.Equal("Rose_1_1_1_3", GameObject.Find("Flower00/Sprite").GetComponent<UISprite>().spriteName);

		OpenItems();
		Assert.Equal("X5", Label("01/Count"));
		// Selecting item 01 marks the floors it can act on: cell 0 clear and cell 2 full.
		Do("click 01");
		Assert.Equal("Clear_Tile", Tile(0));
		Assert.Equal("Full_Tile", Tile(2));
		// Touching cell 0 spends one item (X5 to X4) and shows a gauge. The effect and gauge then
		// get up to 8 s each, and the points rise from 1,200 to 1,205.
		Touch(0);
		Assert.NotNull(GameObject.Find("Gage(Clone)"));
		Assert.Equal("X4", Label("01/Count"));
		Until(() => GameObject.Find("Flower00/Flower Effect05(Clone)") != null);
		Until(() => GameObject.Find("Flower00/Flower Effect05(Clone)") == null, 8);
		Until(() => GameObject.Find("Gage(Clone)") == null, 8);
		Assert.Equal("1,205", Label("TopInfo/Point"));
		Assert.False(GameObject.Find("Floor00/Action").GetComponent<UISprite>().enabled);

		// A flower's renewal asks for that flower alone; with its atlas neither here nor downloaded, it shows the placeholder.
		FlowerContoler flowers = GameObject.Find("Flowers").GetComponent<FlowerContoler>();
		flowers.OnFlowerRenewal(0);
		string answer = null;
		// Takes the last proxy on the flowers object, expecting it to be the one the renewal just
		// added.
		flowers.GetComponents<WebServiceProxy>().Last().OnCompleted += (s, e) => answer = e.Response.text;
		Until(() => answer != null);
		// The first character of the answer is skipped before JSON decoding; FlowerInfo must hold
		// exactly one entry.
		Assert.Single((System.Collections.ArrayList)((System.Collections.Hashtable)JSON.JsonDecode(answer.Substring(1)))["FlowerInfo"]);
		// Item 999 is registered with an atlas name that is neither loaded nor downloaded; with
		// the asset cleared, initFlower falls back to the placeholder sprite.
		ItemContainer.Instance.Items.Add(new ItemContainer.GardenItem("9", "999", "Lily", "Lily", "1", "1", "1", "1", "0", "1", "LilyAtlas"));
		flowers.getFlower(0).setAsset(null);
		flowers.getFlower(0).setItemID(999);
		flowers.getFlower(0).initFlower();
		Assert.Equal("Nonexistent_Flower", GameObject.Find("Flower00/Sprite").GetComponent<UISprite>().spriteName);

		Do("click BtnGardenManage");
		Until(() => GameObject.Find("ItemPanel").transform.localPosition == new Vector3(308, -354, 0));
		// Closing the panel also unchecks the selected item.
		Assert.False(GameObject.Find("01").GetComponent<UICheckbox>().isChecked);

		Camera cam = Camera.main;
		Do("drag 100 0");
		// A 100-unit drag moves the camera left, but it stays within (-0.67, 0).
		Assert.True(cam.transform.position.x < 0 && cam.transform.position.x > -0.67f);
		// Twenty pinches each way keep the orthographic size clamped to [0.4, 1.0].
		for (int i = 0; i < 20; i++) Do("pinch -500");
		Assert.InRange(cam.orthographicSize, 0.4f, 1.0f);
		for (int i = 0; i < 20; i++) Do("pinch 500");
		Assert.InRange(cam.orthographicSize, 0.4f, 1.0f);

		// Escape asks for exit confirmation; Cancel keeps the garden, and only BtnExit leaves it.
		Do("key Escape");
		Until(() => GameObject.Find("FariyPopup(Clone)/Message") != null && Label("FariyPopup(Clone)/Message") != "");
		Assert.Equal(UError.getEMessage(UError.FAIIRY_GARDEN_EXIT), Label("FariyPopup(Clone)/Message"));
		Do("click FariyPopup(Clone)/Cancel");
		Until(() => GameObject.Find("FariyPopup(Clone)") == null);
		Do("click BtnExit");
		Until(() => Application.loadedLevelName == "message");
	}

	[Fact]
	public void ItemsMarkTheirFloorsAndActionsQueueUp()
	{
		ToGarden("sweet");
		OpenItems();
		Do("click 00");
		Assert.Equal("Full_Tile", Tile(0));
		Assert.Equal("Clear_Tile", Tile(2));
		// Item 02 marks cell 1 clear, yet touching it gives the no-item toast, so a marked floor
		// alone is not enough.
		Do("click 02");
		Assert.Equal("Clear_Tile", Tile(1));
		Touch(1);
		Until(() => GameObject.Find("Toast_03(Clone)/Content") != null);
		Assert.Equal(UError.getEMessage(UError.FAIIRY_GARDEN_HAVE_NOT_ITEM), Label("Toast_03(Clone)/Content"));

		Do("click 00");
		Do("click 00");
		Touch(2);
		Do("click 05");
		Assert.Equal("Clear_Tile", Tile(7));
		Assert.Equal("Full_Tile", Tile(3));
		// The second action (item 05 on cell 7) queues behind the first. Both gauges exist while
		// only the first advances and the second stays at 0.
		Touch(7);
		var gages = GameObject.Find("Gages").GetComponentsInChildren<UISlider>();
		Assert.Equal(2, gages.Length);
		Until(() => gages[0].sliderValue > 0.2f);
		Assert.Equal(0f, gages[1].sliderValue);
		// The queued actions can take up to 14 s. Afterwards Flower07 is gone, Flower02 remains,
		// and item 00 is down to X2.
		Until(() => GameObject.Find("Emoticon(Clone)") != null, 14);
		Assert.Equal("Icon_Perfect_", GameObject.Find("Emoticon(Clone)/Icon").GetComponent<UISprite>().spriteName);
		Assert.Null(GameObject.Find("Flower07"));
		Assert.NotNull(GameObject.Find("Flower02"));
		Assert.Equal("X2", Label("00/Count"));
	}

	[Fact]
	public void BeesSitOnDistinctCellsAndTheHammerKillsThem()
	{
		ToGarden("tester");
		var bees = GameObject.Find("Bees").GetComponentsInChildren<Bee>();
		// Every bee must have its own local position.
		Assert.Equal(bees.Length, bees.Select(b => b.transform.localPosition).Distinct().Count());
		string bee = bees[0].name;
		// Without the hammer (item 07), touching a bee leaves it after a frame; with it, the bee
		// is destroyed.
		Do("touch " + bee);
		Engine.Frame();
		Assert.NotNull(GameObject.Find(bee));
		OpenItems();
		Do("click 07");
		Do("touch " + bee);
		Until(() => GameObject.Find(bee) == null);
		// RenewGarden stores fresh info, whose BugCount is one less than the bees first shown.
		GameObject.Find("TopInfo").GetComponent<FairyGardenInfoMation>().RenewGarden();
		Until(() => PrefsManager.Instance.getFiaryInfo().Contains("\"BugCount\":" + (bees.Length - 1) + ","));

		// More bees at a renewal take free cells and names of their own.
		PrefsManager.Instance.setFiaryInfo(PrefsManager.Instance.getFiaryInfo().Replace("\"BugCount\":" + (bees.Length - 1) + ",", "\"BugCount\":5,"));
		// With BugCount rewritten to 5, the renewal spawns bees with five distinct names and five
		// distinct positions.
		GameObject.Find("Bees").SendMessage("OnFairyGardenRenewal");
		bees = GameObject.Find("Bees").GetComponentsInChildren<Bee>();
		Assert.Equal(5, bees.Select(b => b.name).Distinct().Count());
		Assert.Equal(5, bees.Select(b => b.transform.localPosition).Distinct().Count());

		// Back in the garden after leaving it with the hammer, a touch without it leaves a bee be.
		Do("click BtnExit");
		Until(() => Application.loadedLevelName == "message");
		// Reloading FairyLoad gives a fresh garden, where a touch must not start a TweenPosition
		// on the bee.
		Application.LoadLevel("FairyLoad");
		Until(() => Application.loadedLevelName == "FairyGarden" && GameObject.Find("Bees").transform.childCount > 0);
		Engine.Frame();
		bee = GameObject.Find("Bees").GetComponentInChildren<Bee>().name;
		Do("touch " + bee);
		Assert.Null(GameObject.Find(bee).GetComponent<TweenPosition>());
	}
}
