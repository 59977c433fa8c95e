/*
 * One calendar cell: it stores its date, cell index and post/feed flags, shows the day label, feed
 * count and icons, reports clicks with its index through the assigned delegate and highlights
 * itself, and OnClear blanks it for reuse.
 */
using UnityEngine;

public class DiaryItem : MonoBehaviour {
	
	public UILabel mlbDay;

	public UILabel mlbFeedCount;
	
	public UISprite mspFeedIcon;
	
	public UISprite mspNewIcon;
	
	public UISprite mspPostIcon;
	
	public UISprite mspColum;


	public UISprite mspClickColum;

	public UISprite mspAnni;
	
	public int mYear;
	
	public int mMonth;
	
	public int mDay;
	
	public int mDayIdx;
	
	public bool isToday;
	
	public bool isPost;
	
	public bool isFeed;
	
	public OnItemClick mOnItemClickListener;

	void OnClick()
	{

		// The delegate is invoked without a null check, so it must be set first;
		// DiaryTable.setMonth assigns it to every cell it shows.
		mOnItemClickListener(mDayIdx);
		mspClickColum.enabled = true;
		mspClickColum.spriteName = "Diary_Monthly_Select";


	}
	
	public void OnClear()
	{
		mlbDay.text = string.Empty;
		mlbFeedCount.text = string.Empty;
		mspColum.enabled = false;
		mspClickColum.enabled = false;
		mspFeedIcon.gameObject.SetActive(false);
		mspNewIcon.gameObject.SetActive(false);
		mspPostIcon.gameObject.SetActive(false);

		mspAnni.gameObject.SetActive(false);
		mYear = 0;
		mMonth = 0;
		mDayIdx = 0;
		
		isToday = false;
		
		isPost = false;
		
		isFeed = false;

	}
	
	void Start()
	{
		
		
		
		
	}
	
	
	

	
	// Update is called once per frame
	void Update () 
	{

	
	}
	
}
