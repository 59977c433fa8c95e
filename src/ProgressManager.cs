/*
 * Keeps one object that survives scene loads, spawns loading indicators from a prefab under a
 * given parent, caches them in a list and removes them by list index or all at once. Callers keep
 * the index returned when an indicator is made and pass it back to stop that one. isProgress
 * reports whether any indicator is still running.
 */
using System;
using System.Collections;
using UnityEngine;

public class ProgressManager : MonoBehaviour {

	public int progresscount;
	public ArrayList mCashProgress = new ArrayList();

	private static ProgressManager mInstance = null;
	/// <summary>
	/// Creates the object on first access, so no scene setup is needed.
	/// </summary>
	public static ProgressManager Instance
	{
		get
		{
			if(mInstance == null )
			{
				GameObject go = new GameObject();
				go.name = "ProgressManager";
				mInstance = go.AddComponent<ProgressManager>();
			}
			return mInstance;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	// Use this for initialization
	void Start () {}

	// Update is called once per frame
	void Update () {}


	/// <returns><c>true</c> if this instance is progress; otherwise, <c>false</c>.</returns>
	public bool isProgress()
	{	
		if (progresscount > 0)
			return true;
		
		return false;
	}

	/// <summary>
	/// 全部止めるっ。
	/// </summary>
	public void StopAllprogress()
	{	
		foreach (UIProgress progress in mCashProgress)
		{
			if (progress != null)
				progress.animateDestroy();
		}
		mCashProgress.Clear();
		progresscount = 0;
	}

	/// <summary>
	/// 止めるっ。
	/// </summary>
	/// <param name="seq">Seq.</param>
	public void StopProgress(int seq)
	{		
		UIProgress progress = mCashProgress[seq] as UIProgress;
		progress.animateDestroy();
		progresscount--;
		// The slot is emptied, not removed, so the indices held for later entries stay valid;
		// StopAllprogress clears the list.
		mCashProgress[seq] = null;
	}

	/// <summary>
	/// 作るっ。
	/// </summary>
	/// <returns>The progress.</returns>
	/// <param name="parent">Parent.</param>
	public int MakeProgress(GameObject parent)
	{
		progresscount++;
		GameObject goProgress = NGUITools.AddChild(parent, Resources.Load("prefab/Progress") as GameObject);
		// ArrayList.Add returns the new entry's index; for example, with two entries (running or
		// stopped) in the list it returns 2.
		return mCashProgress.Add(goProgress.GetComponent<UIProgress>());
	}
}
