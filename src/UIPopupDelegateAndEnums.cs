/*
 * Popup click callback that reports SUBMIT or CANCEL, plus the ONE/TWO popup division values.
 */
using UnityEngine;

public delegate void ClickDelegate(UIPopupState state);

public enum UIPopupDiv {

	ONE, TWO
}
public enum UIPopupState {
	
	SUBMIT, CANCEL 
}
