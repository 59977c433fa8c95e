/*
 * Holds a feed entry's date and text set by its creator and copies them into two labels once, in
 * Start.
 */
using UnityEngine;

public class FeedItem : MonoBehaviour {
	
	private string 			mstrDate;
	private string 			mstrText;
	public UILabel			mlbDate;
	public UILabel			mlbText;
	
	public string Date
	{
		get
		{
			return mstrDate;
		}
		set
		{
			mstrDate = value;
		}
	}
	public string Text
	{
		get
		{
			return mstrText;
		}
		set
		{
			mstrText = value;
		}
	}
		
	/// <summary>
	/// Values set after Start are stored but not shown, since the labels are filled only here.
	/// </summary>
	void Start ()
	{
		mlbDate.text = mstrDate;
		mlbText.text = mstrText;
	}
	
}
