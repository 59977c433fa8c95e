/*
 * Keeps a stack of open views behind a singleton that finds or creates a persistent GameManager.
 * Each view is pushed at most once, and Peek and Pop return the most recent one, or null when the
 * stack is empty.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour {

	private Stack mViewHistory = new Stack();
	
	#region Singleton
	private static GameManager mInstance = null;
    public static GameManager Instance {
        get {
            if(!mInstance) {
                mInstance = FindObjectOfType(typeof(GameManager)) as GameManager;
                if(!mInstance) {
                    GameObject obj = new GameObject("GameManager");
                    DontDestroyOnLoad(obj);
                    mInstance = obj.AddComponent<GameManager>();
                }
            }
            return mInstance;
        }
    }
	#endregion
	
	
	public GameObject PeekViewObject ()
	{
		
		if ( mViewHistory != null && mViewHistory.Count > 0 )
		{
			return mViewHistory.Peek() as GameObject;	
		}
		
		return null;
	}
	
	/// <summary>
	/// A repeated push is ignored, so a view already in the history keeps its old position instead
	/// of moving to the top.
	/// </summary>
	public void PushViewObject ( GameObject go )
	{
		if ( mViewHistory != null && !ContainsGameObject( go ) )
		{
			mViewHistory.Push( go );
		}
	}
	
	/// <summary>
	/// Linear search through the whole stack using object equality.
	/// </summary>
	public bool ContainsGameObject ( GameObject go )
	{
		if ( !mViewHistory.Contains(go) )
		{
			return false;
		}
		return true;
	}
	
	public GameObject PopViewObject ()
	{
		if ( mViewHistory != null && mViewHistory.Count > 0 )
		{
			return mViewHistory.Pop() as GameObject;	
		}
		return null;
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
