/*
 * Loads a CSV text asset from Resources as UTF-8, and parses CSV text into a list of dictionaries,
 * one per data row, keyed by the trimmed header names.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;

public class CSVReader {
	public CSVReader(){	
	}
	
	public static string readerCSV (string filename) {
		TextAsset buffer = (TextAsset)Resources.Load (FairyContext.RESOURCES_DIR + filename, typeof(TextAsset));
		string value = Encoding.UTF8.GetString(buffer.bytes);
		
		return value;
	}
	
	public static ArrayList parsingCSV (string value, char Separator = ',') {
		ArrayList list = new ArrayList ();
		Dictionary<string, string> dict = new Dictionary<string, string> ();
		
		string[] records = value.Split (new char[] {'\n'});
		
		string[] row_fields = null;
		string[] fields = null;
		
		// Stops before the last split element, which is empty when the text ends with a newline; a
		// final line with no newline is skipped.
		for (int count = 0; count < records.Length -1; count++) {
			if (count == 0) {
				row_fields = records [0].Split (Separator);
			} else {
				// A trailing '\r' is stripped from data rows; header keys are trimmed later, when
				// they are added.
				fields = records [count].TrimEnd ('\r').Split (Separator);
			}

			if (row_fields == null)
			{
				Debug.LogException(new System.NullReferenceException());
			}
	
			if (count == 0)
			{
				continue;
			}
			
			
			if (fields == null)
			{
				Debug.LogException(new System.NullReferenceException());
			}
	
			// Pairs fields only up to the shorter of the header and the row, so extra values are
			// ignored; a repeated header name makes Add throw.
			for (int lcv = 0, len = System.Math.Min(fields.Length, row_fields.Length); lcv < len; lcv++)
			{
				dict.Add(row_fields[lcv].Trim(), fields[lcv]);
			}
			
			// The dictionary is reused for every row, so a copy is stored before it is cleared.
			list.Add (DictionaryUtils.Clone(dict));
			
			dict.Clear ();
		}
		
		return list;
	}
}
