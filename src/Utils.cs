/*
 * Static string helpers: FormatDate keeps the text before the first space, and DecTOHex gives
 * uppercase hexadecimal.
 */
using UnityEngine;

public class Utils : MonoBehaviour {
		
	public static string FormatDate(string date)
	{
		UDebug.Log(date);
		string[] dates = date.Split(' ');
		date = dates[0];
		return date;
	}

    public static string DecTOHex(int dec)
    {
        return dec.ToString("X");
    }
	
}
