/*
 * Holds app-wide static settings: a fixed debug flag, the display language and per-platform
 * version strings.
 */
using System;
using UnityEngine;

public class UContext  {
	
	/// <summary>
	/// 開発用の場合true、本番の場合false
	/// </summary>
	public static readonly bool DEBUG = false;

	///言語設定
	public static UError.LANG LANGUAGE = UError.LANG.KOREAN;

	public static String ANDROID_VERSION = "1.1.8";
	public static String IOS_VERSION = "1.1.2";

}
