/*
 * Shows the diary feed list for the date captured when the component is created. Start requests
 * that day's feeds through the UPost WebAdvanced and fills the gender icon and nickname from
 * prefs. OnResponse adds one FeedItem per Feed child, building its text from a template chosen by
 * whether the current user owns the feed. Closing, through the listener or through Escape when no
 * "PopupM1(Clone)" exists, restores the bottom menu under the parent and destroys this object
 * immediately.
 */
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

	/// <summary>
	/// Only "0" switches to the male icon at a 14 by 20 scale; any other value leaves the sprite as
	/// set in the scene.
	/// </summary>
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
		// Year, month and day are sent as unpadded numbers, e.g. month 5 becomes "5".
		this.mHttpcon.onConnection(this.mHttpcon.Parser.ReqDiaryDayFeedList(this.mDataTime.Year.ToString(), this.mDataTime.Month.ToString(), this.mDataTime.Day.ToString()));
		this.UserGender = PrefsManager.Instance.getUserGender();
		this.UserNick = PrefsManager.Instance.getUserNick();
	}

	private void OnClick(GameObject go)
	{
		ButtomMenu bottomMenu = NGUITools.AddChild(base.transform.parent.gameObject, this.mBottomMenu).GetComponent<ButtomMenu>();
		bottomMenu.OnBottomMenu();
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}

	private void OnResponse(WWW www, int errortype)
	{
		if (errortype == UError.NOT_ERROR)
		{
			Dictionary<object, object> xmlRoot = this.mHttpcon.Parser.PassingOneNodeXmlReading(www.text);
			List<Dictionary<string, string>> list = this.mHttpcon.Parser.PassingChildListNodeXmlReading(xmlRoot["Feed"]);
			// A null list means no feeds, so only the empty-state label is shown.
			if (list != null)
			{
				foreach (Dictionary<string, string> feed in list)
				{
					FeedItem item = NGUITools.AddChild(this.mGrid.gameObject, this.mFeedItem).GetComponent<FeedItem>();
					string ownerSN = feed["OwnerSN"];
					Dictionary<string, string> feedListContent = DataManager.Instance.getFeedListContent(feed["FeedCode"]);
					int count = 0;
					string keyPrefix = string.Empty;
					string content = string.Empty;
					// The owner's own feeds use the "m" keys, mCount and Content; other users'
					// feeds use the "o" keys, oCount and FreindContent.
					if (ownerSN.Equals(PrefsManager.Instance.getUserSN()))
					{
						count = Convert.ToInt32(feedListContent["mCount"]);
						content = feedListContent["Content"];
						keyPrefix = "m";
					}
					else
					{
						count = Convert.ToInt32(feedListContent["oCount"]);
						content = feedListContent["FreindContent"];
						keyPrefix = "o";
					}
					int[] argIndexes = new int[count];
					// Slot 0 is empty, so the template's 1-based indices map to Arg1 through Arg3,
					// and an index of 0 yields an empty string.
					string[] args = new string[]
					{
						string.Empty,
						feed["Arg1"],
						feed["Arg2"],
						feed["Arg3"]
					};
					string[] putArgs = new string[count];
					// Each pass turns the next "%s" into "{i}". It inserts "{i}" before the first
					// "%s" and then removes that same "%s", which is found again after the insert.
					// Example: "%s liked %s" with m1=2 and m2=1 becomes "{0} liked {1}" and is
					// formatted with Arg2 and Arg1. The template needs at least count
					// placeholders, or Insert gets -1 and throws.
					for (int i = 0; i < count; i++)
					{
						string key = keyPrefix + (i + 1);
						argIndexes[i] = Convert.ToInt32(feedListContent[key]);
						putArgs[i] = args[argIndexes[i]];
						string placeholder = "%s";
						int start = content.IndexOf(placeholder);
						content = content.Insert(start, "{" + i + "}");
						start = content.IndexOf(placeholder);
						content = content.Remove(start, placeholder.Length);
					}
					// A count of 0 leaves the template text as it is.
					if (count == 1)
					{
						content = string.Format(content, args[argIndexes[0]]);
					}
					else if (count == 2)
					{
						content = string.Format(content, args[argIndexes[0]], args[argIndexes[1]]);
					}
					else if (count == 3)
					{
						content = string.Format(content, args[argIndexes[0]], args[argIndexes[1]], args[argIndexes[2]]);
					}
					item.Text = content;
					// Dashes become slashes and the space becomes a line break, so date and time
					// show on two lines.
					item.Date = feed["FeedDate"].Replace("-", "/").Replace(" ", "\n");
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
			// Unsubscribes before destroying, so a reply that arrives later is not delivered to
			// this component.
			this.mHttpcon.OnResponse -= new WebAdvanced.OnResponseListener(this.OnResponse);
			if (ProgressManager.Instance.isProgress())
			{
				ProgressManager.Instance.StopAllprogress();
			}
			ButtomMenu bottomMenu = NGUITools.AddChild(base.transform.parent.gameObject, this.mBottomMenu).GetComponent<ButtomMenu>();
			bottomMenu.OnBottomMenu();
			UnityEngine.Object.DestroyImmediate(base.gameObject);
		}
	}
}
