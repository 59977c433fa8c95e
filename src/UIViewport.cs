/*
 * Each frame after all updates, projects two world markers through a source camera and shrinks
 * this camera's viewport to the screen rectangle between them. Start must run first, because it
 * caches this camera and falls back to the main camera when no source camera is set.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to cameras allows you to specify a source camera, a top-left point and a bottom-right point, thereby
/// restricting the camera's view to a custom viewport.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start()
	{
		mCam = camera;

		if (sourceCamera == null) sourceCamera = Camera.main;
	}



	void LateUpdate()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Divides by the screen size to get 0-to-1 viewport units; screen y grows upward, so
			// the bottom-right marker gives the rect's y and top minus bottom gives its height.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// Scales the view with the rect height; for example, fullSize 1 and a height of 0.5
			// give an orthographic size of 0.5.
			float size = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
