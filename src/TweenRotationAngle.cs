/*
 * Turns an object between two sets of Euler angles, angle by angle, so that a turn of 361 degrees
 * spins it all the way round (Bee's hit spin, the user-info button).
 */
using UnityEngine;

public class TweenRotationAngle : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localEulerAngles = Vector3.Lerp(from, to, factor);
	}
}
