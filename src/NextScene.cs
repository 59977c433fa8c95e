using UnityEngine;

/// <summary>
/// Added to a fresh object with the level's name set right after; loads that level on its first
/// frame.
/// </summary>
public class NextScene : MonoBehaviour {

	public string mSceneName;

	void Start () {
		Application.LoadLevel(mSceneName);
	}
}
