/*
 * Shows one user entry by writing gender, nickname and location straight into its sprite and label
 * widgets whenever each property is set.
 */
using UnityEngine;
using System;
 

public class EntryItem : MonoBehaviour {
	public UISprite mspGender;
	public UILabel mlbNick;
	public UILabel mlbLocation;
	private string mstrUserNick;
	
	public string UserSN{
		get;set;
	}
	
	public string Gender{
		get { return mspGender.spriteName; } 
		set {
			// Only "0" changes the sprite and its scale; any other value leaves both as they were.
			if( value.Equals("0") ){
				mspGender.spriteName = "Icon_Gender_M";
				mspGender.transform.localScale = new Vector3(13,20,0);
			}
		}
	}

	public string Nick
	{
		get { return mstrUserNick; }
		set { mlbNick.text =  mstrUserNick = value; }
	}

	public string Location{
		get { return mlbLocation.text; } 
		// The value is used as a key into UError.LOCATION, so the label shows the looked-up text
		// rather than the key.
		set { mlbLocation.text = UError.LOCATION[value]; }
	}
}
