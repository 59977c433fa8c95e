/*
 * Runs the top bar: a clock label refreshed from FixedUpdate and a nickname label that scrolls
 * alert texts from UError.ALRAM_TEXT as a marquee. After 2 seconds Start's coroutine adds the
 * TweenPosition that RestEvetText and OnLoopFinished reuse. OnEvent plays the sound and blinks the
 * effect sprite until WaitEventEffect swaps the text.
 */
using System;
using UnityEngine;
using System.Collections;

public class TopBar : MonoBehaviour
{
	public static string datePatt = "tt hh:mm";

	public UILabel    lbNick;	
	public UILabel    lbTimer;

	public bool isEnable;
	public UISprite mEffetSprite;

	
	private TweenPosition Marquee01;
	private TweenPosition Marquee02;

	private int effectCount;
	private bool mEffectEnable;
	private float mtimer;
	
	private int mnTextLoopFinishedCount = -1;
	private int mnTextSeq = -1;

	void Start ()
	{	

		if (enabled) 
		{
			onUpdateTime();
		}
		
		lbNick.text = UError.ALRAM_TEXT[mnTextSeq +1];
			
		StartCoroutine(StartedEventText(lbNick.text));
	}

	public IEnumerator StartedEventText(string text) {
		
		yield return new WaitForSeconds(2.0f);
		
		lbNick.text = text;

		// Scroll distance and time come from the text length, e.g. 10 characters scroll to x =
		// -220 over 10/4 = 2 seconds by integer division; fewer than 4 characters give 0.
		int width = text.Length * 22;
		
		Marquee01 = lbNick.gameObject.AddComponent<TweenPosition>();

		Marquee01.from = new Vector3(330.0591f,0.0f,0.0f);
		Marquee01.to   = new Vector3(-width,0.0f,0.0f);
		Marquee01.duration = text.Length / 4;
		Marquee01.style = UITweener.Style.Once;
		Marquee01.onFinished = OnLoopFinished;
		Marquee01.Play(true);
	}
	
	public void RestEvetText(string text)
	{
		lbNick.text = text;

		int width = text.Length * 22;
		
		Marquee01.from = new Vector3(330.0591f,0.0f,0.0f);
		Marquee01.to   = new Vector3(-width,0.0f,0.0f);
		Marquee01.duration = text.Length / 4;
		Marquee01.style = UITweener.Style.Loop;

		Marquee01.Reset();
	}
	
	public void OnEvent()
	{
		AudioSource mAudio = GetComponent<AudioSource>();
		
		if ( !mAudio.isPlaying )
			mAudio.Play();
		
		mEffectEnable = true;
		StopCoroutine("WaitEventEffect");
		StartCoroutine("WaitEventEffect");
	}
	
	public void OffEvet()
	{
		mEffectEnable = false;
		StopCoroutine("WaitEventEffect");
	}

	IEnumerator WaitEventEffect()
	{
		while (mEffectEnable)
		{
			mEffetSprite.enabled = !mEffetSprite.enabled;
			effectCount++;

			// After 41 toggles, about 12 seconds at 0.3 s each, the blinking stops and the current
			// alert text restarts.
			if (effectCount > 40)
			{
				if ( mnTextSeq == -1 )
				{
					mnTextSeq = 0;
				}

				RestEvetText(UError.ALRAM_TEXT[mnTextSeq]);
				mEffetSprite.enabled = false;
				OffEvet();
				effectCount =0;
			}

			yield return new WaitForSeconds(0.3f);
		}
	}
	
	void OnLoopFinished(UITweener tween) {
		tween.Reset();

		mnTextLoopFinishedCount++;

		// The counter starts at -1, so the first text change comes after three finished passes and
		// later ones after two; mnTextSeq wraps to 0 once it reaches 2.
		if ( mnTextLoopFinishedCount >= 2)
		{
			mnTextSeq++;
			RestEvetText(UError.ALRAM_TEXT[mnTextSeq]);

			if (mnTextSeq >= 2)
			{
				mnTextSeq = 0;
			}

			mnTextLoopFinishedCount = 0;

		}
		
	}
	
	void onUpdateTime()
	{
		lbTimer.text = DateTime.Now.ToString(datePatt); 
	}
	
	void FixedUpdate()
	{
		if (enabled)
		{	
			mtimer++;

			// Counts fixed steps, not seconds, so the clock refreshes once every 2001 physics
			// steps.
			if (mtimer > 2000)
			{
				onUpdateTime();
				mtimer = 0;
			}
		}	
	}
}
