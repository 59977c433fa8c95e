/*
 * Fills the user panel from PrefsManager on Start: nickname, level, cash and DEN with group
 * separators, the star-rank sprite, and experience as both a slider fraction and a rounded
 * percent. It then tweens the first child into place, and the tween's finish callback swaps in a
 * SpringPosition that settles at x -85. OnDestory springs the panel out to x 300 and destroys the
 * object when that spring finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserInfo : MonoBehaviour
{
	/// <summary>
	/// Keys run from 0 to 150 in steps of 10; the stored star rank must match one exactly, e.g.
	/// "30" gives "ClassName_03", while "35" throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<int, string> START_RANK;

	public UILabel lbNick;

	public UILabel lbLevel;

	public UILabel lbDen;

	public UISprite spStarRank;

	public UILabel lbCash;

	public UILabel lbExp;

	public UISlider progressExpbar;

	public UILabel lbmessageAlrimtext;

	private SpringPosition mSpringPostion;

	static UserInfo()
	{
		Dictionary<int, string> dictionary = new Dictionary<int, string>();
		dictionary.Add(0, "ClassName_00");
		dictionary.Add(10, "ClassName_01");
		dictionary.Add(20, "ClassName_02");
		dictionary.Add(30, "ClassName_03");
		dictionary.Add(40, "ClassName_04");
		dictionary.Add(50, "ClassName_05");
		dictionary.Add(60, "ClassName_06");
		dictionary.Add(70, "ClassName_07");
		dictionary.Add(80, "ClassName_08");
		dictionary.Add(90, "ClassName_09");
		dictionary.Add(100, "ClassName_10");
		dictionary.Add(110, "ClassName_11");
		dictionary.Add(120, "ClassName_12");
		dictionary.Add(130, "ClassName_13");
		dictionary.Add(140, "ClassName_14");
		dictionary.Add(150, "ClassName_15");
		UserInfo.START_RANK = dictionary;
	}

	private void Start()
	{
		PrefsManager instance = PrefsManager.Instance;
		string level = instance.getUserLevel();
		string userExp = instance.getUserExp();
		this.lbNick.text = instance.getUserNick();
		this.lbLevel.text = level;
		int cash = Convert.ToInt32(instance.getUserCash());
		// The "n0" format adds group separators and no decimals, e.g. 1234567 shows as "1,234,567"
		// under an English culture.
		this.lbCash.text = string.Format("{0:n0}", cash);
		int den = Convert.ToInt32(instance.getUserDen());
		this.lbDen.text = string.Format("{0:n0}", den);
		if (this.spStarRank != null)
		{
			this.spStarRank.spriteName = UserInfo.START_RANK[int.Parse(instance.getUserStarRank())];
		}
		// Treated as a percent from 0 to 100: e.g. 42.6 sets the slider to 0.426 and the label to
		// "43%".
		float expLevelData = DataManager.Instance.getExpLevelData(level, userExp);
		this.progressExpbar.sliderValue = expLevelData / 100f;
		this.lbExp.text = Mathf.RoundToInt(expLevelData) + "%";
		TweenPosition tweenPosition = TweenPosition.Begin(base.transform.GetChild(0).gameObject, 0.1f, new Vector3(-140f, 275f, 0f));
		tweenPosition.eventReceiver = base.gameObject;
		// The callback is found by method name, so renaming OnAnimationFinish breaks the hand-off.
		tweenPosition.callWhenFinished = "OnAnimationFinish";
	}

	private void OnAnimationFinish()
	{
		// Removes any earlier spring before adding a new one, so only one SpringPosition drives
		// the child.
		NGUITools.Destroy(this.mSpringPostion);
		this.mSpringPostion = base.transform.GetChild(0).gameObject.AddComponent<SpringPosition>();
		this.mSpringPostion.target = new Vector3(-85f, 275f, 0f);
		this.mSpringPostion.strength = 10f;
	}

	/// <summary>
	/// Unity does not call this method by itself; a caller must invoke it to animate the panel out,
	/// after which DestoryFinished is called by name.
	/// </summary>
	public void OnDestory()
	{
		NGUITools.Destroy(this.mSpringPostion);
		this.mSpringPostion = base.transform.GetChild(0).gameObject.AddComponent<SpringPosition>();
		this.mSpringPostion.target = new Vector3(300f, 275f, 0f);
		this.mSpringPostion.strength = 10f;
		this.mSpringPostion.eventReceiver = base.gameObject;
		this.mSpringPostion.callWhenFinished = "DestoryFinished";
	}

	private void DestoryFinished()
	{
		NGUITools.Destroy(base.gameObject);
	}

	private void Destroy()
	{
	}
}
