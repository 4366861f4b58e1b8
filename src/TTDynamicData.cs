using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public static class TTDynamicData
{
	public static event Action<Dictionary<string, JObject>> OnDataDownloaded;

	// The data is a JSON array of {"type": <string>, "value": <object>}, by type.
	public static Dictionary<string, JObject> GetLocalDynamicData()
	{
		Dictionary<string, JObject> data = new Dictionary<string, JObject>();
		if (TextAssetManager.Instance == null)
		{
			return data;
		}
		try
		{
			foreach (JToken entry in JArray.Parse(TextAssetManager.Instance.GetDynamicData()))
			{
				JObject value = entry["value"] as JObject;
				if (value != null)
				{
					data[(string)entry["type"]] = value;
				}
			}
		}
		catch (Exception e)
		{
			Logger.Exception(e);
		}
		return data;
	}

	public static List<string> GetDynamicDataTypes(string rawJson)
	{
		List<string> types = new List<string>();
		foreach (JToken entry in JArray.Parse(rawJson))
		{
			types.Add((string)entry["type"]);
		}
		return types;
	}

	// No server hands out newer data: the listeners get the data the game has.
	public static void GetDynamicDataFromWeb(int timeoutSeconds)
	{
		if (OnDataDownloaded != null)
		{
			OnDataDownloaded(GetLocalDynamicData());
		}
	}
}
