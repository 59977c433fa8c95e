using System;
using System.Collections.Generic;
using UnityEngine;

public class MyFeedList : MonoBehaviour
{
	private WebAdvanced mHttpcon;

	private GameObject mFeedItem;

	public UIGrid mGrid;

	private GameObject mBottomMenu;

	public UIEventListener mOnClickListener;

	private DateTime mDataTime = DateTime.Now;

	public UISprite mspGender;

	public UILabel mlbNickName;

	public UILabel mlbNotFeed;

	public string UserGender
	{
		set
		{
			if (value.Equals("0"))
			{
				this.mspGender.spriteName = "Icon_Gender_M";
				this.mspGender.transform.localScale = new Vector3(14f, 20f, 0f);
			}
		}
	}

	public string UserNick
	{
		set
		{
			this.mlbNickName.text = value;
		}
	}

	private void Start()
	{
		this.mFeedItem = (Resources.Load("prefab/FeedItem") as GameObject);
		this.mHttpcon = (base.GetComponent("UPost") as WebAdvanced);
		this.mHttpcon.OnResponse += new WebAdvanced.OnResponseListener(this.OnResponse);
		this.mBottomMenu = (Resources.Load("prefab/BottmMenu") as GameObject);
		this.mOnClickListener.onClick = new UIEventListener.VoidDelegate(this.OnClick);
		this.mHttpcon.onConnection(this.mHttpcon.Parser.ReqDiaryDayFeedList(this.mDataTime.Year.ToString(), this.mDataTime.Month.ToString(), this.mDataTime.Day.ToString()));
		this.UserGender = PrefsManager.Instance.getUserGender();
		this.UserNick = PrefsManager.Instance.getUserNick();
	}

	private void OnClick(GameObject go)
	{
		ButtomMenu component = NGUITools.AddChild(base.transform.parent.gameObject, this.mBottomMenu).GetComponent<ButtomMenu>();
		component.OnBottomMenu();
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}

	private void OnResponse(WWW www, int errortype)
	{
		if (errortype == 0)
		{
			Dictionary<object, object> dictionary = this.mHttpcon.Parser.PassingOneNodeXmlReading(www.text);
			List<Dictionary<string, string>> list = this.mHttpcon.Parser.PassingChildListNodeXmlReading(dictionary["Feed"]);
			if (list != null)
			{
				foreach (Dictionary<string, string> current in list)
				{
					GameObject gameObject = NGUITools.AddChild(this.mGrid.gameObject, this.mFeedItem);
					FeedItem component = gameObject.GetComponent<FeedItem>();
					string a = current["OwnerSN"];
					Dictionary<string, string> feedListContent = DataManager.Instance.getFeedListContent(current["FeedCode"]);
					int num = 0;
					string text = string.Empty;
					string text2 = string.Empty;
					if (a.Equals(PrefsManager.Instance.getUserSN()))
					{
						num = Convert.ToInt32(feedListContent["mCount"]);
						text2 = feedListContent["Content"];
						text = "m";
					}
					else
					{
						num = Convert.ToInt32(feedListContent["oCount"]);
						text2 = feedListContent["FreindContent"];
						text = "o";
					}
					int[] array = new int[num];
					string[] array2 = new string[]
					{
						string.Empty,
						current["Arg1"],
						current["Arg2"],
						current["Arg3"]
					};
					string[] array3 = new string[num];
					for (int i = 0; i < num; i++)
					{
						string key = text + (i + 1);
						array[i] = Convert.ToInt32(feedListContent[key]);
						array3[i] = array2[array[i]];
						string oldValue = "%s";
						int num2 = text2.IndexOf(oldValue);
						text2 = text2.Insert(num2, "{" + i + "}");
						num2 = text2.IndexOf(oldValue);
						text2 = text2.Remove(num2, oldValue.Length);
					}
					if (num == 1)
					{
						text2 = string.Format(text2, array2[array[0]]);
					}
					else if (num == 2)
					{
						text2 = string.Format(text2, array2[array[0]], array2[array[1]]);
					}
					else if (num == 3)
					{
						text2 = string.Format(text2, array2[array[0]], array2[array[1]], array2[array[2]]);
					}
					component.Text = text2;
					component.Date = current["FeedDate"].Replace("-", "/").Replace(" ", "\n");
				}
				this.mGrid.Reposition();
			}
			else
			{
				this.mlbNotFeed.enabled = true;
			}
		}
		else
		{
			UIPopup.makeOneMessagePopup(errortype);
		}
		www.Dispose();
		www = null;
		ProgressManager.Instance.StopAllprogress();
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape) && !GameObject.Find("PopupM1(Clone)"))
		{
			this.mHttpcon.OnResponse -= new WebAdvanced.OnResponseListener(this.OnResponse);
			if (ProgressManager.Instance.isProgress())
			{
				ProgressManager.Instance.StopAllprogress();
			}
			ButtomMenu component = NGUITools.AddChild(base.transform.parent.gameObject, this.mBottomMenu).GetComponent<ButtomMenu>();
			component.OnBottomMenu();
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
	}
}
