/*
 * Contract for controllers that add, receive and dispose indexed GameObjects.
 */
using UnityEngine;

public interface IControler
{
	byte getTypeComponet();
	void OnDispose(int idx);
	GameObject Add(int idx, ActionState.State state);
	void setRecevieObject(GameObject go, int idx);
}
