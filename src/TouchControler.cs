/*
 * Pans the camera with one-finger drags and zooms it with pinches through EasyTouch events,
 * subscribed while enabled and removed on disable or destroy. A drag keeps a fixed offset between
 * the scaled touch point and the camera, so the camera follows the finger, and any move that would
 * leave a box of ±0.67 by ±0.28 is dropped. Pinches keep orthographicSize between 0.4 and 1.0.
 */
using UnityEngine;

public class TouchControler : MonoBehaviour
{
	private Camera _mainCamera;
	private Vector3 _deltaPosition;
	/// <summary>
	/// Set when a two-finger gesture ends so the next one-finger drag frame re-anchors the offset
	/// instead of jumping from the stale one.
	/// </summary>
	private bool _newPivot;
	
	// Use this for initialization
	void Start ()
	{
       _mainCamera =	EasyTouch.GetCamera();
	}
	
	void OnEnable()
	{
		EasyTouch.On_DragStart += On_DragStart;
		EasyTouch.On_Drag += On_Drag;
		EasyTouch.On_PinchIn += On_PinchIn;
		EasyTouch.On_PinchOut += On_PinchOut;
		EasyTouch.On_Cancel2Fingers += On_Cancel2Fingers;
	}
	
	void OnDisable()
	{
		UnsubscribeEvent();
	}
	
	void OnDestroy()
	{
		UnsubscribeEvent();
	}
	
	void UnsubscribeEvent()
	{

       EasyTouch.On_DragStart -= On_DragStart;
	   EasyTouch.On_Drag -= On_Drag;
	   EasyTouch.On_PinchIn -= On_PinchIn;
	   EasyTouch.On_PinchOut -= On_PinchOut;
	   EasyTouch.On_Cancel2Fingers -= On_Cancel2Fingers;
	}

	void On_Cancel2Fingers(Gesture gesture)
	{
		if(gesture.touchCount > 0)
		{
		  _newPivot = true;
		}
	}

	
    void On_DragStart(Gesture gesture)
    {
		if(gesture.touchCount ==1)
		{
		  var v = gesture.GetTouchToViewPoint(-1,true);
		  // Chosen so that -(v*0.8) - _deltaPosition equals the current camera position, so the
		  // first drag frame leaves the camera still.
		  _deltaPosition = -(v * 0.8f) - _mainCamera.transform.position;
		}
		
    }


    void On_Drag(Gesture gesture)
    {

		if(gesture.touchCount ==1)
		{
			var v = gesture.GetTouchToViewPoint(-1, true);
			var nxtPos = -(v*0.8f) - _deltaPosition;
			// Out-of-bounds moves are skipped, not clamped, so the camera stops short of the edge
			// by the last accepted step.
			if(_newPivot || !isWithOutBound(nxtPos)){
				if(_newPivot){
				   _deltaPosition = -(v*0.8f) - _mainCamera.transform.position;
				  _mainCamera.transform.position = -(v*0.8f) - _deltaPosition;
				  _newPivot = false;
				}else{
				   _mainCamera.transform.position = nxtPos;
				}
			}
		}



    }

	private bool isWithOutBound(Vector3 v){
		if(!isWithLeftOutBound(v) && !isWithRightOutBound(v) && !isWithTopOutBound(v) && !isWithButtomOutBound(v))
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	private bool isWithLeftOutBound(Vector3 v){
		if(v.x <= -0.67)
		{
			return true;
		}
		return false;
	}

	private bool isWithRightOutBound(Vector3 v){
		if(v.x >= 0.67)
		{
			return true;
		}
		return false;
	}

	private bool isWithButtomOutBound(Vector3 v){
		if(v.y <= -0.28)
		{
			return true;
		}
		return false;
	}

	private bool isWithTopOutBound(Vector3 v){
		if(v.y >= 0.28)
		{
			return true;
		}
		return false;
	}

    void On_PinchIn( Gesture gesture)
    {
		float  deltaPinch = Time.deltaTime * gesture.deltaPinch;

		float checkLimit = _mainCamera.orthographicSize + deltaPinch*0.1f;
		// Pinch in grows orthographicSize, zooming out; for example size 0.9 with deltaTime 0.02
		// and deltaPinch 50 adds 0.1 and reaches exactly 1.0, while any step past 1.0 is refused.
		if(checkLimit > 1.0f) return;
			if(_mainCamera.orthographicSize <= 1.0f)
			{
				_mainCamera.orthographicSize += deltaPinch * 0.1f;
			}else{
				_mainCamera.orthographicSize = 1f;
			}
   
    }

    void On_PinchOut( Gesture gesture)
    {

			float deltaPinch = Time.deltaTime * gesture.deltaPinch;

			float checkLimit = _mainCamera.orthographicSize - deltaPinch*0.1f;
			// Pinch out shrinks the size and refuses any step that would go below 0.4.
			if(checkLimit < 0.4f) return;

			if(_mainCamera.orthographicSize >= 0.4)
			{
			    _mainCamera.orthographicSize -= deltaPinch * 0.1f;
			}
			else
			{
			   _mainCamera.orthographicSize = 0.4f;

			}

    }
	
}
