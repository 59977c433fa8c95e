/*
 * Shows a state icon just above a cell; OnAction tweens it upward over half a second, and the
 * tween's finish callback destroys it.
 */
using UnityEngine;

public class Emoticon : MonoBehaviour {
	
	public UISprite _sprite;
	private int _cellIndex;
	public Vector3 _position;
	
	public Emoticon () {
		
	}
	
	void Start () {
	}
	
	public void OnAction () {
		TweenPosition tween = TweenPosition.Begin(gameObject, 0.5f, new Vector3(_position.x, _position.y + 40f , _position.z));
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "OnFinished";
	}
	
	/// <summary>
	/// States 0, 1 and 2 choose a sprite; any other value keeps the current sprite but still
	/// resizes it.
	/// </summary>
	public void setStateOfEmoticon (byte state) {
		if(state == 0){
			_sprite.spriteName = "Icon_Destroy";
		}else if (state == 1){
			_sprite.spriteName = "Icon_Medium";
		}else if (state == 2){
			_sprite.spriteName = "Icon_Perfect_";
		}
		_sprite.MakePixelPerfect ();
	}
	
	public void setCellIndex (int idx) {
		_cellIndex = idx;
	}
	
	public void setPostion (Vector3 Postion) {
		// The icon is drawn 30 units up and 8 units nearer, but only the base position is kept, so
		// OnAction's target ends 10 units above where the icon starts.
		gameObject.transform.localPosition = Postion + new Vector3( 0, 30f , -8F);
		_position = Postion;
	}

	private void OnFinished () {
		Destroy (gameObject);
	}
	
}
