/*
 * Collects string pairs into a dictionary that is exposed as is, skipping null keys or values and
 * logging an error for a repeated key or any key or value of 255 characters or more.
 */
using UnityEngine;

using System.Collections.Generic;

public class OmniataDictionary {

	private Dictionary<string, string> _dictionary = new Dictionary<string, string>();

	public void Add(string key, string val) 
	{
		if(key == null || val == null)
		{
		    return;
		}

		// A repeated key keeps its first value, and the new value is dropped.
		if (_dictionary.ContainsKey(key)) 
		{
			Logger.Error(key + " added to this dictionary already, stupid");
			return;
		}

		if (key.Length >= 255) 
		{
			Logger.Error("Key " + key + " is too long for omniata and will be truncated.");
		}

		if (val.Length >= 255) 
		{
			Logger.Error("Value " + val + " is too long for omniata and will be truncated.");
		}

		this._dictionary.Add(key, val);
	}

	public Dictionary<string, string> Dictionary
	{
		get { return  _dictionary; }
	}

}
