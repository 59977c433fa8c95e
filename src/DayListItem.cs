/*
 * Holds one day-list row's icon sprite, text and time labels, and its item id.
 */
using UnityEngine;

public class DayListItem : MonoBehaviour {
	public UISprite mspIcon;
	
	public UILabel mlbText;

	public UILabel mlbTime;
	
	public string mstrIdx;

}
