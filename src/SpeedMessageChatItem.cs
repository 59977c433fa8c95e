using UnityEngine;

public class SpeedMessageChatItem : MonoBehaviour {
	
	public UILabel mlbContent;
	public UILabel mlbDate;
	public UISprite mspMsgBack;
	public UISprite mspDateBack;
	
	private string mstrDate;
	private string mstrMsgDiv;
	private string mstrGender;
	private string mstrNewIcon;
	private string mstrContent;
	private string mstrNickName;
	private string mstrUserSN;
	private string mstrMsgID;

	private bool isPress;

	public bool Press{
		get{
			return isPress;
		}
		
		set{
			isPress = value;
		}
	}
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Gets or sets the user S.
	/// </summary>
	/// <value>
	/// The user S.
	/// </value>
	public string UserSN{
		set{mstrUserSN = value;}
		get { return mstrUserSN; }
	}
	
	/// <summary>
	/// Gets or sets the message I.
	/// </summary>
	/// <value>
	/// The message I.
	/// </value>
	public string MsgID{
		set{mstrMsgID = value;}
		get { return mstrMsgID; }
	}
	
	/// <summary>
	/// Gets or sets the date.
	/// </summary>
	/// <value>
	/// The date.
	/// </value>
	public string Date{
		set{
			mstrDate = value;
			mlbDate.text = value.Remove(value.Length - 3).Replace("-", "/");
			}
		get { return mstrDate; }
	}
	
	/// <summary>
	/// Gets or sets the content.
	/// </summary>
	/// <value>
	/// The content.
	/// </value>
	public string Content{
		set{mstrContent = value;}
		get { return mstrContent; }
	}
	
	/// <summary>
	/// Gets or sets the name of the nick.
	/// </summary>
	/// <value>
	/// The name of the nick.
	/// </value>
	public string NickName{
		set{mstrNickName = value;}
		get{ return mstrNickName; }
	}
	
	/// <summary>
	/// Gets or sets the State.
	/// </summary>
	/// <value>
	/// The New Icon.
	/// </value>
	public string ReadState{
		set{
			mstrNewIcon = value;
			}
		get{ return mstrNewIcon; }
	}
	
	/// <summary>
	/// Gets or sets the gender.
	/// </summary>
	/// <value>
	/// The gender.
	/// </value>
	public string Gender{
		set{mstrGender = value;}
		get{ return mstrGender; }
	}
	
	/// <summary>
	/// Gets or sets the kind.
	/// </summary>
	/// <value>
	/// The kind.
	/// </value>
	public string Type{
		set{
			mstrMsgDiv = value;
			if(value.Equals("0")){
			}
		}
		get{ return mstrMsgDiv; }
	}
}
