/*
 * Lists speed message groups in a scrollable grid inherited from Message. init and
 * OnSpeedMessageGroupList send the list request, the latter optionally clearing the grid first,
 * and OnResponse builds one SpeedMessageGroupItem per returned group or shows an empty-list label.
 * addItem and deleteAllItem lift the panel's static-widget flag around grid changes and restore it
 * afterwards. Escape or a click closes the screen.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpeedMessageGroup : Message  {
	
	GameObject mSpeedMsgGroupItem; 
	
	protected override void init()
	{
		OnSpeedMessageGroupList(false);
	}
	
	public void OnSpeedMessageGroupList(bool push)
	{		
		if(push)
		{
			deleteAllItem();
		}
		
		mSpeedMsgGroupItem = Resources.Load("prefab/SpeedMessageGroupItem") as GameObject;
		
		mHttpcon.onConnection(mHttpcon.Parser.ReqSpeedMsgGroupList());
	}
	
	public GameObject addItem(GameObject item)
	{
		// Static widgets are not rebuilt, so the flag is lifted while the child is added and the
		// panel refreshed, then put back.
		bool wasStatic = mGridPanel.widgetsAreStatic;
		mGridPanel.widgetsAreStatic = false;
		
		GameObject go = NGUITools.AddChild(mGrid.gameObject, item);
		mGrid.Reposition();
		mGridPanel.Refresh();
		
		mGridPanel.widgetsAreStatic = wasStatic;
	
		return go;
	}
	
	public void deleteAllItem()
	{
		int nChild = mGrid.transform.childCount;
		if(nChild <=0)
			return;
		
		bool wasStatic = mGridPanel.widgetsAreStatic;
		mGridPanel.widgetsAreStatic = false;
		
		// Walks from the last child down because destroying immediately removes a child and shifts
		// the later indices; with three children it visits 2, 1, 0.
		for(int i = nChild -1; i >= 0 ; i--)
		{
			Transform child = mGrid.transform.GetChild(i);
			if(child == null)
				continue;
			
			GameObject item = child.gameObject;
			if(item == null)
				continue;
			
			NGUITools.DestroyImmediate(item);
		}
		
		mGridDragPanel.RestrictWithinBounds(true);
		
		SpringPanel spring = mGridPanel.GetComponent<SpringPanel>();
		if(spring)
		{
			Vector3 v = spring.target;
			
			// Sets the spring's target to the origin so the emptied list scrolls back to its
			// start.
			v.Set(0, 0, 0);
			
			spring.target = v;
		}
		
		mGridPanel.widgetsAreStatic = wasStatic;
	}
	
	void Update () 
	{		
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape is left to any open chat, popup or friend message screen.
			if(GameObject.Find("SpeedMessageChat(Clone)")) return;
			if(GameObject.Find("PopupM1(Clone)")) return;
			if(GameObject.Find("FriendSpeedMessage(Clone)")) return;
			if(GameObject.Find("Popup2Button(Clone)")) return;					
			this.OnClose();
			
			mHttpcon.OnResponse -= new WebAdvanced.OnResponseListener(OnResponse);
			
			if( ProgressManager.Instance.isProgress())
			{
				ProgressManager.Instance.StopAllprogress();
			}
			
			Destroy(gameObject);
		}
	}

	protected override void OnResponse(WWW www, int errortype)
	{
		if(errortype == UError.NOT_ERROR)
		{
			string xmldata = www.text;
			
			Dictionary<object, object> rootnode = mHttpcon.Parser.PassingOneNodeXmlReading(xmldata);
			int nTotalCount = int.Parse(rootnode["TotalCount"].ToString());
			
			if(nTotalCount > 0)
			{
				List<Dictionary<string, string>> list = mHttpcon.Parser.PassingChildListNodeXmlReading(rootnode["MsgGroup"]);	
				if(list != null)
				{
					foreach (Dictionary<string, string> child in list)
					{
						GameObject obj = addItem(mSpeedMsgGroupItem);
						SpeedMessageGroupItem item = obj.GetComponent<SpeedMessageGroupItem>();
					
						// Date is set before NickName because the NickName setter appends the
						// already formatted Date to the label.
						item.Date = child["UpdateTime"];
						item.NickName = child["Nick"];
						item.Content = child["Msg"];
						item.Type = child["Type"];
						item.Gender = child["Gender"];
						item.GroupID = child["GroupID"];
						item.ReadState = child["ReadState"] ;
						item.UserSN = child["UserSN"];
					}
					mGrid.Reposition();
				}else
				OnNotMessageLable(UError.getEMessage(UError.SPEED_MSG_EMPTY));
			}else
				OnNotMessageLable(UError.getEMessage(UError.SPEED_MSG_EMPTY));
		}else
		UIPopup.makeOneMessagePopup(errortype);
		
		
		www.Dispose();
		www = null;
		ProgressManager.Instance.StopAllprogress();
	}
	
	protected override void OnClick(GameObject go)
	{
		if(go.name.Equals("btnClose"))
		{
			OnClose();
		}else
		{
			// Any other button leaves for the received message list and closes an open chat; both
			// paths then destroy this screen.
			MoveRecevieMessageList();		
		
			GameObject obj = GameObject.Find("SpeedMessageChat(Clone)");
			if(obj)
			{
				NGUITools.Destroy(obj);
			}
		}
		
		DestroyImmediate(gameObject);	
	}
}
