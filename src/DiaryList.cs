/*
 * Shows one day's diary posts and feeds. The creator sets Year, Month and Day and then calls
 * onDayList, which hooks the UPost web component, sends the feed request, the post request or
 * both, and writes the dated heading. Each reply reaches OnResponse, which tells the lists apart
 * by URL and adds one prefab row to the grid per entry. Feed text is built from DataManager
 * templates, and a failed template lookup downloads a new template file. Escape or any listed
 * button destroys the screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class DiaryList : MonoBehaviour {
	
	/// <summary>
	/// Chooses which lists onDayList requests; ALL sends both requests, and each reply reaches
	/// OnResponse on its own.
	/// </summary>
	public enum DIRAY
	{
		FEED,
		PSOT,
		ALL
	}
	
	private GameObject mPostListItem;

	private GameObject mFeedListItem;

	private WebAdvanced mHttpcon;

	public UIEventListener[] OnEventListener;

	public UILabel mlbDate;

	public UIGrid mDayListGrid;

	private string mstrYear;
	
	private string mstrMonth;
	
	private string mstrDay;

	private string mstrDaytext;

	public string DayText
	{
		get{return mstrDaytext;}
		set{mstrDaytext = value;}
	}


	public string Year
	{
		get{return mstrYear;}
		set{mstrYear = value;}
	}

	public string Month
	{
		get{return mstrMonth;}
		set{mstrMonth = value;}
	}

	public string Day
	{
		get{return mstrDay;}
		set{mstrDay = value;}
	}

	void Start() 
	{
		
		foreach(UIEventListener mListener  in OnEventListener)
		{
			mListener. onClick = OnClick;
		}
		mPostListItem = Resources.Load("prefab/DayListItemPost") as GameObject;
		mFeedListItem = Resources.Load("prefab/DayListItemFeed") as GameObject;
	}
	private void OnClick(GameObject go)
	{
		Destroy(gameObject);
	}
	
	public void onDayList(DIRAY div)
	{
		// Subscribes only on the first call, so repeated calls do not deliver each response twice.
		if(mHttpcon == null)
		{
			mHttpcon =  GetComponent("UPost") as WebAdvanced;
			mHttpcon.OnResponse += OnResponse;
		}


		if(div.Equals(DIRAY.FEED))
		{

			mHttpcon.onConnection(mHttpcon.Parser.ReqDiaryDayFeedList(Year,Month,Day));
		}		
		else if( div.Equals(DIRAY.PSOT))
		{

			mHttpcon.onConnection(mHttpcon.Parser.ReqDiaryDayPostList(Year,Month,Day));
		}
		else
		{

			mHttpcon.onConnection(mHttpcon.Parser.ReqDiaryDayFeedList(Year,Month,Day));
			mHttpcon.onConnection(mHttpcon.Parser.ReqDiaryDayPostList(Year,Month,Day));

		}

		// Year, Month and Day must hold integers forming a real date, or Convert or the DateTime
		// constructor throws.
		DateTime time = new DateTime(Convert.ToInt32( Year),Convert.ToInt32(Month),Convert.ToInt32(Day));

		// The format message gets year, month, day and the localized weekday name as arguments 0
		// to 3.
		mlbDate.text = string.Format(UError.getEMessage(UError.FORMAT_MSG_DATE), Year, Month, Day, GetDayOfWeek(time));
	}

	private string GetDayOfWeek(DateTime dateTime)
	{
		DayOfWeek temp = dateTime.DayOfWeek;
		
		string result = string.Empty;
		
		switch(temp)
		{
		case DayOfWeek.Sunday:
			result = UError.getEMessage(UError.DAY_OF_WEEK_SUNDAY);
			break;

		case DayOfWeek.Monday:
			result = UError.getEMessage(UError.DAY_OF_WEEK_MONDAY);
			break;

		case DayOfWeek.Tuesday:
			result = UError.getEMessage(UError.DAY_OF_WEEK_TUESDAY);
			break;

		case DayOfWeek.Wednesday:
			result = UError.getEMessage(UError.DAY_OF_WEEK_WENDSDAY);
			break;

		case DayOfWeek.Thursday:
			result = UError.getEMessage(UError.DAY_OF_WEEK_THURSDAY);
			break;

		case DayOfWeek.Friday:
			result = UError.getEMessage(UError.DAY_OF_WEEK_FRIDAY);
			break;

		case DayOfWeek.Saturday:
			result = UError.getEMessage(UError.DAY_OF_WEEK_SATURDAY);
			break;
		}
		
		return result;
	}


	
	private void OnResponse(WWW www,int errortype)
	{
		if(errortype==UError.NOT_ERROR)
		{
			// Any successful reply whose URL lacks the day-list page is treated as the feed list.
			if(www.url.Contains("WMobileDiaryDayList.aspx"))
			{
				Dictionary<object,object> mXmlList = mHttpcon.Parser.PassingOneNodeXmlReading(www.text);
				List<Dictionary<string,string>> mXmlChildList = mHttpcon.Parser.PassingChildListNodeXmlReading(mXmlList["DiaryPost"]);

				
				if(mXmlChildList!=null)
				{
					foreach(Dictionary<string,string> post in mXmlChildList)
					{
						GameObject obj = NGUITools.AddChild(mDayListGrid.gameObject, mPostListItem);
						DayListItem dayList = obj.GetComponent<DayListItem>();

						dayList.mstrIdx = post["DiaryPostID"];
						string time = post["WriteTime"];
						// WriteTime is split on spaces into date, a before/after-noon marker and
						// clock time; the date's dashes become slashes.
						string[] timeParts = time.Split(' ');
						time = timeParts[0].Replace("-","/") + " ";
						// Converts to 24-hour time: before noon, 12:40 gives 12 % 12 = 0 and shows
						// as 00:40; otherwise, 3:05 gives 3 % 12 + 12 = 15 and shows as 15:05.
						if(timeParts[1].Equals(UError.getEMessage(UError.BEFORE_NOON)))
						{
							string[] timeCut = timeParts[2].Split(':');
							time = time + (Convert.ToInt32(timeCut[0]) % 12).ToString("00") + ":" + timeCut[1];
						}
						else
						{
							string[] timeCut = timeParts[2].Split(':');
							time = time + (Convert.ToInt32(timeCut[0]) % 12 + 12) + ":" + timeCut[1];
						}

						dayList.mlbTime.text = time;
						dayList.mlbText.text = post["DiaryContent"];
						// Emotion codes are zero-based while sprite names start at 1, so code 0
						// selects icon_1.
						int icon = Convert.ToInt32(post["PostEmotionIcon"])+1;
						dayList.mspIcon.spriteName = "icon_" +icon.ToString();
						dayList.mspIcon.MakePixelPerfect();


					}
					mDayListGrid.Reposition();
				}


			}
			else
			{

				Dictionary<object,object> mXmlList = mHttpcon.Parser.PassingOneNodeXmlReading(www.text);
				List<Dictionary<string,string>> mXmlChildList = mHttpcon.Parser.PassingChildListNodeXmlReading(mXmlList["Feed"]);
				if(mXmlChildList!=null)
				{
					foreach(Dictionary<string,string> feed in mXmlChildList)
					{
						GameObject obj = NGUITools.AddChild(mDayListGrid.gameObject, mFeedListItem);
						DayListItem dayList = obj.GetComponent<DayListItem>();

						//컨텐츠 불러오기 피드 
						string ownerSN = feed["OwnerSN"];

						dayList.mstrIdx = feed["FeedID"];

						Dictionary<string,string> ContentAndCount = DataManager.Instance.getFeedListContent(feed["FeedCode"]);

						int count = 0;
						string keyPrefix= string.Empty;
						string content = string.Empty;

						try
						{
							// Rows written by the current user use the m-prefixed count, template
							// and argument keys; other rows use the o-prefixed ones.
							if(ownerSN.Equals(PrefsManager.Instance.getUserSN()))
							{
								count = Convert.ToInt32(ContentAndCount["mCount"]);
								content = ContentAndCount["Content"];
								keyPrefix = "m";
							}
							else
							{
								count = Convert.ToInt32(ContentAndCount["oCount"]);
								content = ContentAndCount["FreindContent"];
								keyPrefix = "o";
							}
						}
						catch
						{
							// Any exception while reading the template queues a download of the
							// feed template XML; removing OnError before adding it keeps one
							// subscription even when several rows fail.
							DownloadManager.instance.OnError -= OnError;
							DownloadManager.instance.OnError += OnError;
							DownloadManager.instance.Push(new DownloadManager.Request(DownloadManager.XML, OnFileDownloadFinish));
							DownloadManager.instance.Excute();

						}


						// args[0] is empty, so an argument index of 0 yields blank text, while 1
						// to 3 pick Arg1 to Arg3.
						int[] argIndexes = new int[count];
						string[] args = new string[]{string.Empty, feed["Arg1"],feed["Arg2"],feed["Arg3"]};
						string[] putArg = new string[count];
						for(int i =0;i<count;i++)
						{
							// Each pass reads key m1, m2 and so on (or o1 and so on) and turns the
							// next %s into a numbered placeholder: with count 2, "%s sent %s"
							// becomes "{0} sent %s" and then "{0} sent {1}".
							string key = keyPrefix + (i+1);
							argIndexes[i] = Convert.ToInt32(ContentAndCount[key]);
							putArg[i] = args[argIndexes[i]];
							if(content !=null && content!=string.Empty)
							{
								string replace = "%s";
								int start = content.IndexOf(replace);
								if(start >= 0)
								{
									content = content.Insert(start,"{"+i+"}");

									start = content.IndexOf(replace);
									content = content.Remove(start,replace.Length);
								}
							}

						}
						// Only counts 1 to 3 are filled in; with 0 the template is shown as it is,
						// and a larger count leaves the placeholders unformatted.
						if(count == 1)
						{
							content = string.Format(content,args[argIndexes[0]]);
						}
						else if(count ==2)
						{
							content = string.Format(content,args[argIndexes[0]],args[argIndexes[1]]);
						}
						else if(count == 3)
						{
							content = string.Format(content,args[argIndexes[0]],args[argIndexes[1]],args[argIndexes[2]]);
						}
						// An empty result, as after a failed lookup with no template, shows the
						// resource error message instead.
						if(string.IsNullOrEmpty(content))
						{
							content = UError.getEMessage(UError.ERROR_DIARY_RESOURCE);
						}
						dayList.mlbText.text = content;

						string time = feed["FeedDate"];
						// Keeps the text after the first space; with no space, IndexOf gives -1,
						// so the whole string is kept.
						time = time.Substring(time.IndexOf(" ")+1);
						dayList.mlbTime.text = time;

					}

					mDayListGrid.Reposition();
				}




			}

		}
		else
		{
			
			UIPopup.makeOneMessagePopup(errortype);
			
			
		}

		// Runs for successes and errors alike: it releases the request and stops every progress
		// indicator.
		www.Dispose();
		www = null;
		
		ProgressManager.Instance.StopAllprogress();
	}

	private void OnFileDownloadFinish(WWW www)
	{
		DownloadManager.instance.OnError -= OnError;
		if(string.IsNullOrEmpty(www.error))
		{		
			// FileMode.Create overwrites any earlier FeedList.xml; DataManager's feed content is
			// reset afterwards.
			FileStream file =new  FileStream( Application.dataPath + "/resources/Doc/FeedList.xml", FileMode.Create );
			file.Write(www.bytes,0,www.bytes.Length);
			file.Flush();
			file.Close();
			
			DataManager.Instance.resetFeedListContent();
			
		}else{
			OnError(www.error);
		}
	}
	private void OnError(string error){
		DownloadManager.instance.OnError -= OnError;
	}

	void Update()
	{
		// Escape is ignored while a PopupM1 popup exists; otherwise the response handler is
		// detached before the object is destroyed.
		if(Input.GetKeyUp(KeyCode.Escape) && !GameObject.Find("PopupM1(Clone)"))
		{
			mHttpcon.OnResponse -= OnResponse;
			if(ProgressManager.Instance.isProgress())
			{
				ProgressManager.Instance.StopAllprogress();
			}
			
			
			Destroy(gameObject);

		}
	}

}
