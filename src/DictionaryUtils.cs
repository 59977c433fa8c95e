/*
 * Static helpers that copy one non-generic dictionary's entries into another, or into a new
 * dictionary of the same runtime type.
 */
using UnityEngine;
using System.Collections;
using System;

public class DictionaryUtils : MonoBehaviour {
	
	private DictionaryUtils ()
	{
	}
	
	public static void Copy(IDictionary srcDict, ref IDictionary destDict)
	{
	    if (srcDict == null)
	    {
	        throw new ArgumentNullException("Source Dictionary cannot be null.");
	    }
	
	    if (destDict == null)
	    {
	        throw new ArgumentNullException("Destination Dictionary cannot be null.");
	    }
	
	    // Clearing first makes the destination hold exactly the source's entries.
	    destDict.Clear();
	
	    if (srcDict.Count == 0)
	    {
	        return;
	    }
	
	    foreach (object key in srcDict.Keys)
	    {
	        destDict.Add(key, srcDict[key]);
	    }
	}
	
	public static IDictionary Clone(IDictionary srcDict)
	{
	    Type t = srcDict.GetType();
	    // The clone has the source's exact runtime type, so a Dictionary<string,string> clone can
	    // be cast back to that type; values are copied by reference.
	    IDictionary destDict = (IDictionary)Activator.CreateInstance(t);
	    Copy(srcDict, ref destDict);
	    return destDict;
	}
}
