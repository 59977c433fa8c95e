/*
 * Shows the web, download and chat addresses and the chat port in the attached label, rebuilding
 * the text every frame so changes appear at once.
 */
using UnityEngine;


public class ServerConnectUrlInfo : MonoBehaviour {

	UILabel lable;

	// Use this for initialization
	void Start () 
	{
		lable = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		lable.text = "WEB  " + Parser.WEB_URL + "\n" +
			"DOWNLOAD  " + DownloadManager.WEB_URL + "\n" +
				"CHAT  " + AgentClient._Host + "\n" +
			"CHAT PORT  " + AgentClient._Port	  + "\n" + 
						"";
	}
}
