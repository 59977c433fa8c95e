/*
 * Drives a modal NGUI popup. The static factories instantiate a popup prefab under a panel found
 * by name and fill in its kind, error code and text. Start then copies the text into the labels
 * and wires the buttons, so the text fields must be set before Start runs, as each factory does
 * right after AddChild. Submit, cancel, cover clicks and Escape report SUBMIT or CANCEL to the
 * delegate set with SetClickDelegate. Unless the flags turn it off, they also fade every child
 * widget out and destroy the popup afterwards.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("NGUI/Interaction/Ex/Popup")]
public class UIPopup : MonoBehaviour
{
    public enum POPUP
    {
        ERROR,
        GENERAL,
    }

	/// <summary>
	/// Stays 0 unless a factory that takes an error code sets it; the popup itself never reads it.
	/// </summary>
	public int errortype = 0;
    /* set button */
    public UIEventListener submitButton;
    public UIEventListener cancelButton;
    public UIEventListener coverButton;

    /* set label */
    public UILabel mainLabel;
    public string mainText;

    public UILabel submitLabel;
    public string submitText = "";

    public UILabel cancelLabel;
    public string cancelText = "";

    /* enable */
    public bool enableCoverCancel = true;
    /// <summary>
    /// When false, submit and cancel only call the delegate, and the popup stays on screen.
    /// </summary>
    public bool enableAutoDistroy = true;

    /* popup kind */
    public POPUP popkind = POPUP.GENERAL;

    ClickDelegate _popupDelegate;


    void Start()
    {
        if (submitButton)
        {
            submitButton.onClick = onSubmitClicked;
        }

        if (cancelButton)
        {
            cancelButton.onClick = onCancelClicked;
        }

        if (coverButton)
        {
            coverButton.onClick = onCoverClicked;
        }

        if(mainLabel)
        {
            mainLabel.text = mainText;
        }

        if(submitLabel)
        {
            submitLabel.text = submitText;
        }

        if(cancelLabel)
        {
            cancelLabel.text = cancelText;
        }


    }

    void OnDestroy()
    {
    }

    public void SetClickDelegate(ClickDelegate del)
    {
        _popupDelegate = del;
    }

    private void onSubmitClicked(GameObject go)
    {
        if (enableAutoDistroy)
        {
            animateDestroy();
        }

        // The delegate runs just after the fade starts, and the object is destroyed 0.4 seconds
        // later, so the handler still sees the popup in place.
        callDelegte(UIPopupState.SUBMIT);
    }
    
    private void onCancelClicked(GameObject go)
    {
        if (enableAutoDistroy)
        {
            animateDestroy();
        }

        callDelegte(UIPopupState.CANCEL);
    }

    private void onCoverClicked(GameObject go)
    {
        // A cover click fades and destroys the popup even when enableAutoDistroy is false, and
        // reports CANCEL.
        if (enableCoverCancel)
        {
            animateDestroy();
            callDelegte(UIPopupState.CANCEL);
        }
    }

    private void Update()
    {
        // Escape acts as cancel when a cancel button is set, otherwise as submit.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (cancelButton)
            {
                onCancelClicked(null);
            }
            else
            {
                onSubmitClicked(null);
            }           
        }
    }

    private void animateDestroy()
    {
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
        Color closeColor = new Color(1, 1, 1, 0);

        float duration = 0.4f;

        foreach (UIWidget widget in widgets )
        {
            // Each widget tweens to transparent white over 0.4 seconds with ease-out.
            TweenColor tc = TweenColor.Begin(widget.gameObject, duration, closeColor);
            tc.method = UITweener.Method.EaseOut;
            tc.Play(true);
        }
        // The coroutine waits for the same duration, so the object is destroyed once the fade
        // ends.
        StartCoroutine(OnAnimateDestroyFinished(duration));
    }

    IEnumerator OnAnimateDestroyFinished(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(gameObject);
    }

    private void callDelegte(UIPopupState state)
    {
        if (_popupDelegate != null)
        {
            _popupDelegate(state);            
        }
        else 
        {
            // Without a delegate, the click only logs a warning.
            UDebug.LogWarning("you need set Delegate");
        }
    }

    public static UIPopup makeOneMessagePopup(int errortype)
    {
        // The popup is parented to the object named Panel; the instance is named PopupM1(Clone),
        // and the option screens search for that name to hold back their own Escape handling.
        UIPopup popup = NGUITools.AddChild(GameObject.Find("Panel") , Resources.Load ("prefab/PopupM1") as GameObject).GetComponent<UIPopup>();
        popup.popkind = UIPopup.POPUP.ERROR;
		popup.errortype = errortype;

		popup.mainText = UError.getEMessage(errortype); 
  
        return popup;
    }
    public static UIPopup makeOneMessagePopupFariyLoding(int errortype)
    {
        UIPopup popup = NGUITools.AddChild(GameObject.Find("Panel") , Resources.Load ("prefab/PopupM1") as GameObject).GetComponent<UIPopup>();
        popup.popkind = UIPopup.POPUP.ERROR;
		popup.errortype = errortype;

		popup.mainText = UError.getEMessage(errortype);
        // Moves only the submit button's object to the 2DUI layer and leaves the rest of the popup
        // unchanged.
        popup.submitButton.gameObject.layer = LayerMask.NameToLayer("2DUI"); 
        return popup;
    }
	public static UIPopup makeOneMessagePopupFairy(int errortype)
	{
		// Parented under ExUiPanel instead of Panel, with its submit button moved to the ExUI
		// layer.
		UIPopup popup = NGUITools.AddChild(GameObject.Find("ExUiPanel") , Resources.Load ("prefab/PopupM1") as GameObject).GetComponent<UIPopup>();
		popup.popkind = UIPopup.POPUP.ERROR;
		popup.errortype = errortype;

		popup.mainText = UError.getEMessage(errortype);

        popup.submitButton.gameObject.layer = LayerMask.NameToLayer("ExUI"); 
        return popup;
    }

    public static UIPopup makeTwoMessagePopup(int errortype)
    {
        UIPopup popup = NGUITools.AddChild(GameObject.Find("Panel") , Resources.Load ("prefab/PopupM2") as GameObject).GetComponent<UIPopup>(); 
        popup.popkind = UIPopup.POPUP.ERROR; 
		popup.errortype = errortype;

		popup.mainText = UError.getEMessage(errortype);
        return popup;
    }

    public static UIPopup makeTwoMessagePopup(string message)
    {
        // This text overload uses the Popup2Button prefab, while the error-code overload uses
        // PopupM2; errortype is left at 0.
        UIPopup popup = NGUITools.AddChild(GameObject.Find("Panel") , Resources.Load ("prefab/Popup2Button") as GameObject).GetComponent<UIPopup>(); 
        popup.popkind = UIPopup.POPUP.ERROR;
        popup.mainText = message;

        return popup;
    }

    public static UIPopup makeOneMessagePopup(string message)
    {
        UIPopup popup = NGUITools.AddChild(GameObject.Find("Panel") , Resources.Load ("prefab/PopupM1") as GameObject).GetComponent<UIPopup>();
        // A plain message popup: GENERAL kind, with errortype left at 0.
        popup.popkind = UIPopup.POPUP.GENERAL;
        popup.mainText = message;

        return popup;
    }

}
