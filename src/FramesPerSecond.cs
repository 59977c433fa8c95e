using UnityEngine;

public class FramesPerSecond : MonoBehaviour {
	private float updateInterval = 0.5f;
	private float accum    = 0f;
	private float frames   = 0;
	private float timelef  = 0;
	private UILabel label;
	
	void Start( ) {
		label = gameObject.GetComponent<UILabel>();
		timelef = updateInterval;
	}
	
	void Update(){
		timelef -= Time.deltaTime;     
		accum   += Time.timeScale / Time.deltaTime;      
		++frames;
		// Interval ended - update GUI text and start new interval
		if (timelef <= 0.0){
			// display two fractional digits (f2)
			label.text = "" + (accum/frames).ToString("f2");
			timelef    = updateInterval;
			accum      = 0f;
			frames     = 0f;
		}
	}
}
