/*
 * One editable row of the speed message list. A click opens the edit popup under the object named
 * Panel and passes it the row's text, key and its OnModifyFinished callback. The highlight sprite
 * stays on until that callback runs.
 */
using UnityEngine;

public class OptionSpeedMessageItem : MonoBehaviour {
	
	public UILabel lbMessage;
	public string mstrMessage;
	public string mstrkey;
	public GameObject mWritePop;
	public GameObject mPanel;

    private ModifyFinished ModifyFinishedListener;

    public UISprite mClickSprite;
    // Use this for initialization
    void Start () {
        if(lbMessage){
            lbMessage.text = mstrMessage;
        }
		mWritePop = Resources.Load("prefab/OptionSpeedMsgWrite") as GameObject;
	    mPanel = GameObject.Find("Panel");

        ModifyFinishedListener += OnModifyFinished;
	}

	void OnClick() {
        OptionSpeedMessageWrite Write = NGUITools.AddChild(mPanel , mWritePop).GetComponent<OptionSpeedMessageWrite>();
        Write.mstrSelectText = mstrMessage;
        Write.mstrKey = mstrkey;
        Write.setModifyListener(ModifyFinishedListener);
        mClickSprite.enabled = true;
	}

    void OnModifyFinished(string key, string value)
    {
        // The key "cancel" means nothing changed, so only the highlight is cleared; otherwise the
        // label, the field and the stored macro take the new text.
        if(!key.Equals("cancel")){
            lbMessage.text = value;
            mstrMessage = value;
            PrefsManager.Instance.setSpeedMacroList(key, value);
        }
        mClickSprite.enabled = false;

    }

}
