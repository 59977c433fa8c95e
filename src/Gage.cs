/*
 * Shows a timed slider above a garden cell. Call init first to place the slider and set the
 * controller, then OnStart. Once the slider is full, the gauge reports its Index to the controller
 * and destroys its GameObject. The fill runs in 0.1 steps every 0.1 seconds up to TIME_OUT, so it
 * takes about five seconds.
 */
using UnityEngine;
using System.Collections;

public class Gage : MonoBehaviour {
	
	public int Index { get ; set ; }
	
	private UISlider _slider ;
	private IControler _controler ;
	private float _currenttime = 0.0f ;
	private float TIME_OUT = 5f ;
	
	void Awake () {
		_slider = GetComponentInChildren<UISlider>() ;
		// Moves every sprite under the slider onto the "2DUI" layer.
		UISprite[] sprites = _slider.gameObject.GetComponentsInChildren<UISprite>();
		foreach(UISprite sprite in sprites){
			sprite.gameObject.layer = LayerMask.NameToLayer ("2DUI");
		}	
	}	
	void Start () {
	}
	public void init(int idx , IControler c)	
	{
		PositionContainer.FloorPostion pos = PositionContainer.Instance.getPosition(idx);	
		_slider.transform.localPosition = pos.Postion ;
		Index = pos.Index ;
		// Raises the slider 82 units above the cell, and each idx gets its own depth: idx 3 gives
		// a z offset of -3.
		_slider.transform.localPosition += new Vector3(0.0f, 82.0f, -idx);
		_controler = c ;		
	}
	public void OnStart(){
		StartCoroutine(OnSlider()) ;
	}
	public IEnumerator OnSlider(){
		while(true){
			if(_currenttime >= TIME_OUT)
			{
				StopCoroutine("OnSlider") ;
				doDispose() ;
				break ;
			}
			_currenttime += 0.1f ;
			// At 2.5 seconds of a 5 second timeout, the value is 0.5.
			_slider.sliderValue = (_currenttime / TIME_OUT) * 1f;
			yield return new WaitForSeconds(0.1f);
		}
	}
	private void doDispose(){
		_controler.OnDispose(Index) ;
		Destroy(gameObject) ;
	}
}
