/*
 * Holds data caches filled lazily from bundled resources, plus a one-slot hand-off buffer.
 * Everything is reached through a singleton that finds an existing component or creates a
 * persistent GameObject for it. The two level tables map a level key to a "required/extra" string,
 * are parsed once on the first lookup, and then turn an experience value into a whole percentage.
 * Feed records are keyed by their Index element and stay cached until reset, and the slang list is
 * read once, line by line. The next-page event is a plain shared setting that views read and
 * write.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;

public class DataManager : MonoBehaviour {

	public enum NEXT_EVENT {
		MESSAGE,
		FEED,
		GENERAL,
		SPEED_MESSAGE
	}
	
	/// <summary>
	/// Hand-off buffer: getCashData returns only the oldest item added since the last read and then
	/// discards all of them.
	/// </summary>
	private ArrayList mCashData = new ArrayList();
	private NEXT_EVENT	mNextPageEvent = NEXT_EVENT.GENERAL;
	
	private Dictionary < string, string > LevelTable = new Dictionary<string, string>();
	private Dictionary < string, string > StudioLevelTable = new Dictionary<string, string>();
	private Dictionary < string, Dictionary<string, string> > marFeedListContent = new Dictionary<string, Dictionary<string, string>>();
	private ArrayList	mSlangList = new ArrayList();

	private static DataManager mInstance = null;
    public static DataManager Instance {
        get {
            // Unity's bool test on Object treats a destroyed component as missing, so a destroyed
            // manager is found again or recreated.
            if(!mInstance) {
                mInstance = FindObjectOfType(typeof(DataManager)) as DataManager;
                if(!mInstance) {
                    GameObject obj = new GameObject("DataManager");
                    // Keeps the created manager, and so its caches, alive across scene loads.
                    DontDestroyOnLoad(obj);
                    mInstance = obj.AddComponent<DataManager>();
                }
            }
            return mInstance;
        }
    }
	
	public NEXT_EVENT OnNextPageEvent {
		get { return mNextPageEvent;}
		set { mNextPageEvent = value;}
	}
	
	public void addCashData( object data )
	{
		mCashData.Add( data );
	}
	
	/// <summary>
	/// Returns null when empty. Two adds followed by one get return the first item, lose the
	/// second, and make the next get return null.
	/// </summary>
	public object getCashData()
	{
		if( mCashData.Count == 0 )
			return null;
		
		object obj = mCashData[0];
		
		mCashData.Clear();
		
		return obj;
	}
	
	/// <summary>
	/// Fills LevelTable from doc/level on the first call, then returns exp as a truncated
	/// percentage of the level's required value. Example: an entry "200/..." with exp "50" gives
	/// truncate(50/200*100) = 25. An unknown index throws KeyNotFoundException, and non-numeric
	/// text throws from Convert.ToInt32.
	/// </summary>
	public float getExpLevelData( String index , String exp )
	{
		double result = 0;
		
		if (LevelTable.Count == 0)
		{
			TextAsset markFile = (TextAsset)Resources.Load("doc/level" , typeof( TextAsset ));
			MemoryStream			memStr = new MemoryStream(markFile.bytes);
			XmlReader 				preader = XmlReader.Create (memStr);
			XmlDocument 			pdoc = new System.Xml.XmlDocument();
			pdoc.Load (preader);
			
			XmlElement root = pdoc.DocumentElement;
			XmlNodeList node = root.ChildNodes;
			
			// Each root child is one level record, and every element inside it needs a text first
			// child, because FirstChild.Value is read without a check.
			foreach ( XmlElement element in node )
			{
				XmlNodeList childNode = element.ChildNodes;
				string keyLevel = string.Empty;
				string valueExp = string.Empty;
				
				foreach ( XmlElement childElement in childNode )
				{
					if ( childElement.Name.Equals( "Level" ) )
					{
						keyLevel = childElement.FirstChild.Value;
					}
					else if ( childElement.Name.Equals( "Req_EXP" ) )
					{
						// Req_EXP overwrites valueExp with "req/", which drops anything appended
						// before it; later elements are appended with no separator. Example: Level
						// 3, Req_EXP 200, then another element 5 stores "3" -> "200/5".
						valueExp = childElement.FirstChild.Value + "/";
					}
					else
					{
						valueExp += childElement.FirstChild.Value;
					}
				}
			
				// A repeated Level value makes Add throw, leaving the table partly filled.
				LevelTable.Add( keyLevel , valueExp );
			}
			
		}
		
		string[] key = LevelTable[index].Split('/');
		
		// The ints are widened to float, so the division below is floating point: 50/200 gives
		// 0.25, not 0.
		float labelExp = Convert.ToInt32(exp);
		float labelNowCount = Convert.ToInt32(key[0]);
		
		result = Math.Truncate( labelExp/labelNowCount*100 );
		
		return (float)result;
	}
	
	/// <summary>
	/// Parses doc/studiolevel the same way, but measures exp from the previous level's requirement.
	/// Example: level "3" needs 300, level "2" needs 200, and exp "250" gives
	/// truncate((250-200)/300*100) = 16. Level "1" uses itself as its own previous level.
	/// </summary>
	public float getStudioExpLevelData( String index , String exp )
	{
		double result = 0;
		if (StudioLevelTable.Count == 0)
		{
			TextAsset markFile = (TextAsset)Resources.Load("doc/studiolevel" , typeof(TextAsset));
			MemoryStream memStr = new MemoryStream(markFile.bytes);
			XmlReader 				preader = XmlReader.Create (memStr);
			XmlDocument 			pdoc = new System.Xml.XmlDocument();
			pdoc.Load (preader);
			
			XmlElement root = pdoc.DocumentElement;
			XmlNodeList node = root.ChildNodes;
			
			foreach ( XmlElement element in node )
			{
				XmlNodeList childNode = element.ChildNodes;
				string keyLevel = string.Empty;
				string valueExp = string.Empty;
				
				foreach ( XmlElement childElement in childNode )
				{
					if ( childElement.Name.Equals( "Level" ) )
					{
						keyLevel = childElement.FirstChild.Value;
					}
					else if ( childElement.Name.Equals( "Req_EXP" ) )
					{
						valueExp = childElement.FirstChild.Value + "/";
					}
					else
					{
						valueExp += childElement.FirstChild.Value;
					}
				}
			
				StudioLevelTable.Add( keyLevel , valueExp );
			}
		}
		
		string[] key = StudioLevelTable[index].Split('/');
		string previousLevelIndex = string.Empty;
		if (index.Equals("1"))
		{
			previousLevelIndex = "1";
		} else {
			previousLevelIndex = (Convert.ToInt32(index)-1).ToString();
		}
		string[] preKey = StudioLevelTable[previousLevelIndex].Split('/');
		
		float labelExp = Convert.ToInt32(exp);
		float labelNowCount = Convert.ToInt32(key[0]);
		float labelPreLevel = Convert.ToInt32(preKey[0]);
		
		float modifyEXP = labelExp - labelPreLevel;
		
		result = Math.Truncate( modifyEXP/labelNowCount*100 );
		
		return (float)result;
	}

	/// <summary>
	/// After clearing, the next getFeedListContent call reads doc/FeedList again.
	/// </summary>
	public void resetFeedListContent () {
		marFeedListContent.Clear();
	}

	/// <summary>
	/// Returns the cached dictionary itself, or null for an unknown code, so changes a caller makes
	/// persist until resetFeedListContent. A repeated Index value, or a repeated element name
	/// inside one record, makes Add throw.
	/// </summary>
	public Dictionary < string, string > getFeedListContent ( string code ) {

		if ( marFeedListContent.Count <= 0 )
		{
			TextAsset markFile = (TextAsset)Resources.Load("doc/FeedList" , typeof( TextAsset ));
			MemoryStream			memStr = new MemoryStream(markFile.bytes);
			XmlReader 				preader = XmlReader.Create (memStr);
			XmlDocument 			pdoc = new System.Xml.XmlDocument();
			pdoc.Load (preader);
			XmlElement root = pdoc.DocumentElement;
			XmlNodeList node = root.ChildNodes;
			
			foreach ( XmlElement element in node)
			{
				Dictionary< string , string > data = new Dictionary<string, string>();
				XmlNodeList childNode = element.ChildNodes;
				string Key = string.Empty;
				foreach ( XmlElement childElement in childNode )
				{
					if ( childElement.Name.Equals( "Index" ) )
					{
						Key = childElement.FirstChild.Value;	
					} 
					data.Add( childElement.Name , childElement.FirstChild.Value );
				}
				marFeedListContent.Add( Key , data);
			}
			
			memStr.Flush();
			memStr.Close();		
			
		}
	
		if ( !marFeedListContent.ContainsKey( code ) )
			return null;
		
		return marFeedListContent[code];
	}
	
	/// <summary>
	/// Splits the UTF-8 text of doc/Slang on '\n' and adds every piece except the last, so text
	/// after the final newline is not added. Lines keep any trailing '\r'.
	/// </summary>
	public ArrayList getSlangList()
	{
		if ( mSlangList.Count <= 0 )
		{
			TextAsset markFile = (TextAsset)Resources.Load("doc/Slang" , typeof( TextAsset ));
			string userdataText = Encoding.UTF8.GetString(markFile.bytes);
			string[] splitUserData = userdataText.Split('\n');
			for (int i = 0, j=splitUserData.Length; i< j-1; i ++ )
			{
				mSlangList.Add(splitUserData[i]);
			}
		}
		
		// The caller receives the cached list itself, so any edits it makes change the cache.
		return mSlangList;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
