/*
 * Shows one speed message group row: property setters store the server fields and update labels
 * and sprites at once, and a click opens a SpeedMessageChat under the object named Panel, carrying
 * the row's group ID, nickname and user SN.
 */
using UnityEngine;
using System.Text;
using System;


public class SpeedMessageGroupItem : MonoBehaviour {
	
	public UILabel mlbContent;	
	
	public UILabel mlbNickName;
	
	public UISprite mspNewIcon;
	
	public UISprite mspGender;
	
	public UISprite mspMsgDiv;
	
	public UISprite mspFromTo;
	
	string mstrDate;
	
	string mstrContent;
	
	string mstrNickName;
	
	string mstrNewIcon;
	
	string mstrGender;
	
	string mstrMsgDiv;
	
	string mstrGroupId;
	
	string mstrUserSN;
	
	string mstrFromTo;
	
	GameObject mPanel; 
	GameObject mSpeedMessageChat; 
	
	// Use this for initialization
	void Start () {
		
		mSpeedMessageChat = Resources.Load("prefab/SpeedMessageChat") as GameObject;
		mPanel = GameObject.Find("Panel");
	}		
	
	void OnClick()
	{
		mspNewIcon.enabled = false;
		
		SpeedMessageChat item = NGUITools.AddChild(mPanel, mSpeedMessageChat).GetComponent<SpeedMessageChat>();
		
		item.GroupID = mstrGroupId;
		item.UserNick = mstrNickName;
		item.UserSN = mstrUserSN;
	}			
	
	public string UserSN
	{
		get { return mstrUserSN; }
		set { mstrUserSN = value; }
	}
	
	public string GroupID
	{
		get{ return mstrGroupId; }
		
		set { mstrGroupId = value; }
		
	}
	
	public string Date
	{
		get{ return mstrDate; }
		
		// Stored already formatted by Utils.FormatDate, so the getter returns the formatted text.
		set { mstrDate = Utils.FormatDate(value); }
	}
	
	public string FromTo
	{
		get { return mstrFromTo; }
		set { mstrFromTo = value; }
	}
	
	private byte[] StrToByteArray(string sStr) 
	{ 
		UTF8Encoding utf8 = new UTF8Encoding(); 
		
		return utf8.GetBytes(sStr); 
	} 
	
	public string Content
	{
		get{return mstrContent;}
		
		set 
		{
			mstrContent = value;
			mlbContent.text = value.Replace('\n', ' ');
			// If the label cut the text to fit, processedText is shorter; its last character is
			// dropped and an ellipsis added, so "Hello wor" becomes "Hello wo...".
			if(!mlbContent.text.Equals(mlbContent.processedText))
			{
				string tempt = mlbContent.processedText;
				tempt = tempt.Remove(tempt.Length -1);
				tempt += "...";
				mlbContent.text = tempt;
			}
		}
	}
	
	public string NickName
	{
		get{ return mstrNickName; }
		set 
		{
			mstrNickName = value;
			mlbNickName.text = value + " " + Date;
		}
	}
	
	public string ReadState
	{
		get{ return mstrNewIcon; }
		
		set 
		{ 
			mstrNewIcon = value; 
			// Only "1" hides the new icon; any other value leaves it as the prefab set it.
			if (value.Equals("1"))
			{
				mspNewIcon.enabled = false;
			}
		}
	}
	
	public string Gender
	{
		get{ return mstrGender; }
		
		set 
		{ 
			mstrGender = value; 
			// Only "0" switches to the male icon at 13 by 20; other values keep the prefab's
			// sprite.
			if(value.Equals("0"))
			{
				mspGender.spriteName = "Icon_Gender_M";
				mspGender.transform.localScale = new Vector3(13,20,0);
			}
		}
				
	}	
	
	public string Type
	{
		get{ return mstrMsgDiv; }
		set 
		{
			mstrMsgDiv = value;
			// Only "1" switches to the sent-message and from icons, resized to their pixel size.
			if(value.Equals("1"))
			{
				mspMsgDiv.spriteName = "Icon_SendMessage";
				mspMsgDiv.MakePixelPerfect();
				
				mspFromTo.spriteName = "Icon_From";
				mspFromTo.MakePixelPerfect();
			}
		}
	}
}
