/*
 * Builds T's placeholder table from alternating key and value arguments, wrapping bare keys in
 * braces.
 */
using System.Collections.Generic;
using UnityEngine;

public class iLocHash
{
	public Dictionary<string,string> Table;
	
	public iLocHash(params string [] list)
	{
		// An odd count logs an error and leaves Table null, which T then skips.
		if(list.Length%2 != 0)
		{
			Logger.Error("Invalid number of strings passed through");
		}
		else
		{
			Table = new Dictionary<string, string>();
			for (int i = 0; i < list.Length; i+=2)
			{
				string key = list[i];
				if (!key.Contains("{") && !key.Contains("}"))
				{
					key = "{" + key + "}";
				}
				Table.Add(key,list[i+1]);
			}
		}
	}
}
