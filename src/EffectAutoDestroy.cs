/*
 * Destroys its GameObject 5.5 seconds after Start, through a coroutine that waits and then
 * destroys it.
 */
using UnityEngine;
using System.Collections;

public class EffectAutoDestroy : MonoBehaviour {
	
	
	
	public EffectAutoDestroy () {
		
	}
	
	void Start () {
		StartCoroutine (AutoDestroy ());
	}
	
	private IEnumerator AutoDestroy () {
		yield return new WaitForSeconds (5.5f);
		Destroy (gameObject);
	}
	
	
}
