/*
 * Edit popup for one speed message. It shows the current text, limits input by byte length and
 * sends the change to the server. It reports the outcome to the row through the ModifyFinished
 * listener, which is set before Start runs. Cancel and unchanged text report the key "cancel"; a
 * successful save reports the key and the new text once the confirmation popup is clicked.
 */
using UnityEngine;
using System.Text;

public class OptionSpeedMessageWrite : MonoBehaviour {

    public UIInput              mUserInput;
    public UILabel              mlbSelectMsg;
    public UIEventListener[] 	OnClickListener;
    public UIEventListener OnInputListner;
    WebAdvanced mHttpcon;  
    ModifyFinished              mModifyListener;

    public string               mstrSelectText;
    public string               mstrKey;
    // Use this for initialization
    void Start () {
        if(mlbSelectMsg){
            mlbSelectMsg.text = mstrSelectText;
            mUserInput.text = mstrSelectText;
        }
        OnInputListner.onInput = OnInput;
        foreach(UIEventListener listener in OnClickListener)
        {
            listener.onClick = OnClick;
        }

	    mHttpcon = (GetComponent("UPost") as WebAdvanced);
	    mHttpcon.OnResponse += OnResponse;


	}

    public void setModifyListener(ModifyFinished listener)
    {
        mModifyListener = listener;
    }

	void OnInput( GameObject go, string input){
        string userData = mUserInput.text;
        // Length is counted in bytes of Encoding.Default, not in characters; past 30 bytes, one
        // trailing character is removed per input event.
        byte[] bytes = Encoding.Default.GetBytes(userData);
        if(bytes.Length > 30)
        {
            mUserInput.text = userData.Remove(userData.Length - 1);
        }
		go.transform.FindChild("viewbyte").GetComponent<UILabel>().text = "(" + bytes.Length + "/30byte)";
	}

    void OnClick(GameObject go)
    {
        if(go.name.Equals("BtnApply")){
            if(string.IsNullOrEmpty(mUserInput.text)){
                UIPopup.makeOneMessagePopup(UError.getEMessage(UError.SPEED_MESSAGE_NO_MESSAGE));
            }else if(mstrSelectText.Equals(mUserInput.text)){
                mModifyListener("cancel", string.Empty);
                DestroyImmediate(gameObject);
            }else{
                 mHttpcon.onConnection(mHttpcon.Parser.ReqSpeedMesageOptionModify(mstrKey, mUserInput.text));
            }
        }else{
            mModifyListener("cancel", string.Empty);
            DestroyImmediate(gameObject);
        }
    }

    void OnResponse( WWW www, int errortype)
    {
        // On error only the error popup is shown; the listener is not called and this popup stays
        // open.
        if(errortype == UError.NOT_ERROR){
            UIPopup popup = UIPopup.makeOneMessagePopup(UError.getEMessage(UError.SPEED_MSG_MODIFY));
            popup.SetClickDelegate(OnPopClick);
        }else{
            UIPopup.makeOneMessagePopup(errortype);
        }
        www.Dispose();
        www = null;
        ProgressManager.Instance.StopAllprogress();
    }

    void OnPopClick(UIPopupState state)
    {
        // Runs for any popup state and passes the text still in the input field.
        mModifyListener(mstrKey, mUserInput.text);
        DestroyImmediate(gameObject);
    }
}
