/*
 * Monthly diary calendar. Start builds a pool of 42 hidden cells (six rows of seven) and draws the
 * current month. setMonth clears the pool, lays out the days from the month's starting weekday,
 * then requests the month's post/feed list and the couple dates. OnResponse uses the same start
 * offset to mark posts, feeds, new items and anniversaries. Clicking a cell with posts or feeds
 * opens a DiaryList for that date. The arrow buttons move between months within a window around
 * today, and Escape returns to the bottom menu.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
public class DiaryTable : MonoBehaviour {
	
	private static int COLUM_COUNT = 42;
	
	private GameObject mColum;

	private GameObject mDiaryList;

	public UIScrollBar mScrollBar;

	public UIEventListener[] OnClickListener;

	public UILabel mYear;
	
	public UILabel mMonth;

	private GameObject mPanel;
	
	public UISprite mBackGround;

	/// <summary>
	/// Month currently shown; it starts at the moment the component is created and changes only
	/// through AddMonths.
	/// </summary>
	private DateTime mNowTime = DateTime.Now;

	private ArrayList marDiaryColum = new ArrayList();

	private WebAdvanced mHttpcon;

	/// <summary>
	/// Weekday of the shown month's first day, with Sunday as 0; day d sits in cell d +
	/// mnstartIndex - 1.
	/// </summary>
	private int mnstartIndex;

	private GameObject mBottomMenu;

	// Use this for initialization
	void Start () 
	{	
		mHttpcon = GetComponent("UPost") as WebAdvanced;
		mHttpcon.OnResponse += OnResponse;
		
		foreach(UIEventListener mClick in OnClickListener)
		{
			mClick.onClick = OnClick;
		}

		mColum = Resources.Load ("prefab/DiaryColum") as GameObject;
		mDiaryList = Resources.Load("prefab/DiaryList") as GameObject;
		 

		mPanel = GameObject.Find("Panel");
		mBottomMenu = Resources.Load("prefab/BottmMenu") as GameObject;
		for(int idx =0; idx < COLUM_COUNT ; idx++)
		{
			GameObject obj = NGUITools.AddChild(this.gameObject, mColum);			
			
			//이름변경
			
			if(idx < 10)
			{
				obj.name = obj.name + "0"+idx;
			}else
			{
				obj.name +=idx;
			}
			
			obj.SetActive(false);
			
			marDiaryColum.Add(obj);
		}

		setMonth(mNowTime);
		
		ChangeDateView();

		GetComponent<UITable>().Reposition();
	}

	/// <summary>
	/// idx is the clicked cell's mDayIdx, which equals its position in marDiaryColum; highlights on
	/// all other cells are cleared.
	/// </summary>
	private void OnItemClick(int idx)
	{
		onClearGrid();
		
		foreach(GameObject colum in marDiaryColum)
		{
			DiaryItem item = colum.GetComponent<DiaryItem>();

			if(item.mDayIdx != idx)
			{
				item.mspClickColum.enabled = false;
			}

		}


		DiaryItem clicked =((GameObject)marDiaryColum[idx]).GetComponent<DiaryItem>();


		//new 아이콘 처리
		if(clicked.mspNewIcon.gameObject.activeSelf)
		{
			clicked.mspNewIcon.gameObject.SetActive(false);
		}

		// Only days flagged by the month-list reply open a DiaryList, which is asked for feeds,
		// posts or both to match the flags.
		if(clicked.isPost || clicked.isFeed)
		{
			GameObject obj = NGUITools.AddChild(mPanel, mDiaryList);
			
			//클릭한 리스트에서 날짜 추리기
			
			DiaryList dList = obj.GetComponent<DiaryList>();
			
			dList.Year = clicked.mYear.ToString();
			dList.Month = clicked.mMonth.ToString();
			dList.Day = clicked.mDay.ToString();

			//피드,포스트 검사
			
			if(clicked.isPost && clicked.isFeed)
			{
				dList.onDayList(DiaryList.DIRAY.ALL);
			}
			else if(clicked.isFeed)
			{
				dList.onDayList(DiaryList.DIRAY.FEED);
				
			}
			else if(clicked.isPost)
			{
				dList.onDayList(DiaryList.DIRAY.PSOT);
			}

			
		}
		
	}

	/// <summary>
	/// Changes the date view.
	/// 출력
	/// </summary>
	private void ChangeDateView()
	{
		mYear.text = mNowTime.Year.ToString();
		mMonth.text = mNowTime.Month.ToString();
	}

	private void onClearGrid()
	{
		
	}

	/// <summary>
	/// Raises the click event.
	/// 월의 움직임
	/// </summary>
	/// <param name="go">Go.</param>
	private void OnClick(GameObject go)
	{
		onClearGrid();
		if(go.name.Equals("left"))
		{	//이전 버튼 4달전
			// Steps back only while the month before the shown one is still later than five months
			// before now.
			if(DateTime.Now.AddMonths(-5) < mNowTime.AddMonths(-1) )
			{
				mNowTime = mNowTime.AddMonths(-1);

				setMonth(mNowTime);
				
				ChangeDateView();

				// The expression is the shown month's offset from now plus 3, so at three months
				// back the left button dims to half alpha; otherwise the right button is restored
				// to full alpha.
				if((mNowTime.Year-DateTime.Now.Year)*12+mNowTime.Month-1-(DateTime.Now.Month -4)  ==0)
				{
					TweenAlpha.Begin(go,0.1f,0.5f);
				}
				else
				{
					TweenAlpha.Begin(OnClickListener[1].gameObject,0.1f,1f);
				}
				

			}	
		}
		else if(go.name.Equals("right"))
		{	//다음 버튼 +3 달
			// Steps forward only while the next month is earlier than four months after now.
			if(DateTime.Now.AddMonths(4) > mNowTime.AddMonths(1))
			{
				mNowTime = mNowTime.AddMonths(1);
				
				setMonth(mNowTime);
				
				ChangeDateView();

				TweenAlpha.Begin(go,0.1f,1f);

				// Zero when the shown month is three months ahead, which dims the right button;
				// otherwise the left button is restored.
				if((mNowTime.Year-DateTime.Now.Year)*12+mNowTime.Month+1-(DateTime.Now.Month +4)  ==0)
				{
					TweenAlpha.Begin(go,0.1f,0.5f);
				}
				else
				{
					TweenAlpha.Begin(OnClickListener[0].gameObject,0.1f,1f);
				}
				
			}
			
		}
		
		
		
	}
	
	/// <summary>
	/// Sets the month.
	/// 달력 그리기
	/// </summary>
	/// <param name="time">Time.</param>
	public  void setMonth(DateTime time)
	{

		//달력초기화
		ClearDay();

		DateTime firstDay = new DateTime(time.Year,time.Month,1);
		
		int days = DateTime.DaysInMonth(time.Year,time.Month);
		
		mnstartIndex = (int)firstDay.DayOfWeek;
		
		int today = DateTime.Now.Day;	//현재 날
		
		int saturday = 6;	//토요일
		
		int sunday = 7; //일요일
		

		for(int idx = 1; idx <= days; idx++)
		{
			// Example: a month starting on Wednesday has mnstartIndex 3, so day 1 lands in cell 3
			// and day 31 in cell 33.
			int i = idx + mnstartIndex - 1;

			GameObject obj = marDiaryColum[i] as GameObject;

			obj.SetActive(true);
			
			DiaryItem item = obj.GetComponent<DiaryItem>();

			item.mOnItemClickListener = OnItemClick;  //delegate를 이용해 클릭한 item의 Idx 캐치

			
			item.mYear = time.Year;  //년 설정
			
			item.mMonth = time.Month; //달설정

			item.mDay = i-(mnstartIndex-1);

			item.mDayIdx = i;  //디폴트 값은 0

			item.isToday = false;
			
			item.mspColum.enabled = false;

			
			//오늘 컨텐츠 표시
			if(idx== today)
			{
				if(DateTime.Now.Month == time.Month)
				{
					item.isToday = true;
					UISprite curColum = item.mspColum;
					curColum.enabled = true;
					curColum.spriteName = "Diary_Monthly_Today";
				}
			}

			//날짜표시
			item.mlbDay.text = idx.ToString();
			
			//요일에따른 색깔변화
			if(i == saturday)
			{
				item.mlbDay.text = "[1e620b]" + idx;
				saturday +=7;
			}
			if(i== sunday ||i == 0)
			{
				item.mlbDay.text = "[b41917]" + idx;
				if(i!=0)
				{
					sunday +=7;
				}
			}	

		}
		

		// The last used cell is mnstartIndex + days - 1, and 35 or more needs a sixth row: start 5
		// with 31 days gives 35, while start 0 with 28 days gives 27 and the five-line background.
		if(mnstartIndex + days -1 >= 35)
		{
			mBackGround.spriteName = "Diary_Monthly";
			mBackGround.MakePixelPerfect();
		}
		else
		{

			mBackGround.spriteName = "Diary_Monthly_5line";
			mBackGround.MakePixelPerfect();
		}

		GetComponent<UITable>().Reposition();
		
		// Both replies arrive in OnResponse; ClearDay has just reset each cell's flags, so they
		// are set again from the new data.
		mHttpcon.onConnection(mHttpcon.Parser.ReqDiaryMonthList(time.Year.ToString(), time.Month.ToString()));
		
		mHttpcon.onConnection(mHttpcon.Parser.ReqDiaryCoupleDate());

	}

	public void ClearDay()
	{
		for(int i = 0 ; i < COLUM_COUNT;i++)
		{
			GameObject obj = marDiaryColum[i]as GameObject;
			DiaryItem item = obj.GetComponent<DiaryItem>();

			item.OnClear();
			obj.SetActive(false);
		}
	}


	private void OnResponse(WWW www,int errotype)
	{

		if(errotype==UError.NOT_ERROR)
		{
			if(www.url.Contains("WMobileDiaryMonthList.aspx"))
			{
				Dictionary<object,object> mXmlList = mHttpcon.Parser.PassingOneNodeXmlReading(www.text);
				List<Dictionary<string,string>> mXmlChildList = mHttpcon.Parser.PassingChildListNodeXmlReading(mXmlList["DiaryPost"]);

				if(mXmlChildList!=null)
				{
					foreach(Dictionary<string,string> row in mXmlChildList)
					{

						// Maps the Day value to its cell with the same start offset that setMonth
						// used.
						int idx =	Convert.ToInt32(row["Day"]) + (mnstartIndex-1);		
					
						GameObject post = marDiaryColum [idx] as GameObject;
						
						post.GetComponent<DiaryItem>().mspPostIcon.gameObject.SetActive(true);
						post.GetComponent<DiaryItem>().isPost = true;

					}


				}

				mXmlChildList = mHttpcon.Parser.PassingChildListNodeXmlReading(mXmlList["Feed"]);

				if(mXmlChildList!=null)
				{


					foreach(Dictionary<string,string> row in mXmlChildList)
					{
						int idx =	Convert.ToInt32(row["Day"]) + (mnstartIndex-1);		
						
						GameObject colum = marDiaryColum [idx] as GameObject;
						
						DiaryItem item = colum.GetComponent<DiaryItem>();
					
						item.mspFeedIcon.gameObject.SetActive(true);
						
						// A feed row always shows its icon, but isFeed, and with it the opening of
						// the day list, needs a nonzero Cnt; the count label appears only when Cnt
						// is not 1.
						if(row["New"].Equals("1"))
						{
							item.mspNewIcon.gameObject.SetActive(true);
						}
						
						if(!row["Cnt"].Equals("0"))
						{
							item.isFeed = true;
							item.mspFeedIcon.gameObject.SetActive(true);
							if(!row["Cnt"].Equals("1"))
							{
								item.mlbFeedCount.gameObject.SetActive(true);
								item.mlbFeedCount.text = row["Cnt"];
							}
							
						}
						
						

					}
					
				}


			}
			else
			{
				// Any other successful reply is treated as the couple-date reply; a missing date
				// stays at DateTime's default, far outside any month the arrows allow.
				Dictionary<object,object> mXmlList = mHttpcon.Parser.PassingOneNodeXmlReading(www.text);
				
				DateTime coupleTime = new DateTime() ;
				DateTime weddingTime =new DateTime() ;
				
				if(mXmlList.ContainsKey("CoupleDate"))
				{
					coupleTime = ParserTimer(mXmlList["CoupleDate"].ToString());

				}
				if(mXmlList.ContainsKey("WeddingDate"))
				{
					weddingTime = ParserTimer(mXmlList["WeddingDate"].ToString());
					
				}

				// Wedding dates are drawn second, so a day hit by both keeps the wedding sprite.
				drawAnniSprite(coupleTime,true);
				drawAnniSprite(weddingTime,false);
				
			}


		}
		else
		{
			//팝업창 표시

			UIPopup.makeOneMessagePopup(errotype);


		}

		www.Dispose();
		www = null;
		
		ProgressManager.Instance.StopAllprogress();
	}
	/// <summary>
	/// Checks the dates 100 to 900 and 1000 to 9000 days after dtime, plus its first ten yearly
	/// anniversaries. Each date's day maps to a cell index of at most 31 + 6 - 1 = 36, so indexing
	/// stays inside the 42 cells. A cell is marked only when its stored year and month match the
	/// date, and cleared cells hold month 0.
	/// </summary>
	private void drawAnniSprite(DateTime dtime,bool isCouple)
	{
		for(int i = 100; i<= 900; i+= 100)
		{
			DateTime tempTime = dtime.AddDays(i);

			int idx = tempTime.Day + (mnstartIndex-1);		
			
			GameObject colum = marDiaryColum [idx] as GameObject;
			
			DiaryItem item = colum.GetComponent<DiaryItem>();

			if(item.mMonth.Equals(tempTime.Month) && item.mYear.Equals(tempTime.Year))
			{
				item.mspAnni.gameObject.SetActive(true);
				if(!isCouple)
				{
					item.mspAnni.spriteName = "Diary_Icon_3";
				}
			}

		}

		for(int i = 1000; i<= 9000; i+= 1000)
		{
			DateTime tempTime = dtime.AddDays(i);
			
			int idx = tempTime.Day + (mnstartIndex-1);		
			
			GameObject colum = marDiaryColum [idx] as GameObject;
			
			DiaryItem item = colum.GetComponent<DiaryItem>();
		
			if(item.mMonth.Equals(tempTime.Month) && item.mYear.Equals(tempTime.Year))
			{
				item.mspAnni.gameObject.SetActive(true);
				if(!isCouple)
				{
					item.mspAnni.spriteName = "Diary_Icon_3";
				}
			}
			
		}

		for(int i = 1; i <= 10; i++)
		{
			DateTime tempTime = dtime.AddYears(i);
			
			int idx = tempTime.Day + (mnstartIndex-1);		
			
			GameObject colum = marDiaryColum [idx] as GameObject;
			
			DiaryItem item = colum.GetComponent<DiaryItem>();
			
			if(item.mMonth.Equals(tempTime.Month) && item.mYear.Equals(tempTime.Year))
			{
				item.mspAnni.gameObject.SetActive(true);
				if(!isCouple)
				{
					item.mspAnni.spriteName = "Diary_Icon_3";
				}
			}
			
		}

	}

	private DateTime ParserTimer(string value)
	{
		// Convert.ToDateTime parses with the current culture and throws FormatException on
		// unparsable text.
		DateTime dtime = Convert.ToDateTime(value);
		
		return dtime;
	}

	void Update()
	{
		// Acts only when no PopupM1 popup or DiaryList is open; it restores the top bar and the
		// bottom menu, detaches the response handler and destroys the whole Diary object.
		if(Input.GetKeyUp(KeyCode.Escape) && !GameObject.Find("PopupM1(Clone)") & !GameObject.Find("DiaryList(Clone)"))
		{
			Diary diary = GameObject.Find("Diary(Clone)").GetComponent<Diary>();
			
			diary.OnActiveTopBar();
			

			GameObject obj = NGUITools.AddChild(GameObject.Find("Panel"), mBottomMenu);
			
			ButtomMenu bottomMenu = obj.GetComponent<ButtomMenu>();
			
			bottomMenu.OnBottomMenu();
			

			mHttpcon.OnResponse -= OnResponse;
			
			if(ProgressManager.Instance.isProgress())
			{
				ProgressManager.Instance.StopAllprogress();
			}
			
			Destroy(diary.gameObject);

		}
	}
	
}
