/*
 * Forwards the onSelect event of every listener in the array to one delegate, and does nothing
 * while that delegate is null.
 */
using UnityEngine;

public class FairyButtomMenu : MonoBehaviour {
	
	public UIEventListener[] _eventListener;
	public UIEventListener.BoolDelegate _selectListener;
	
	private ActionState.State _state;
	
	public FairyButtomMenu () {
		
	}
	
	void Start () {
		foreach (UIEventListener listener in _eventListener) {
			listener.onSelect += OnSelect;
		}
	}
	
	private void OnSelect (GameObject go, bool select) {
		if (_selectListener != null){
			_selectListener(go, select);
		}
	}
}
