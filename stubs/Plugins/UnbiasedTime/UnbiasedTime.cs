// Stand-in for the UnbiasedTime plug-in: a persistent object whose clock is the device clock.
using System;
using UnityEngine;

public class UnbiasedTime : MonoBehaviour
{
	static UnbiasedTime instance;

	public static UnbiasedTime Instance
	{
		get
		{
			if (instance == null)
			{
				var go = new GameObject("UnbiasedTimeSingleton");
				instance = go.AddComponent<UnbiasedTime>();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	public DateTime Now()
	{
		return DateTime.Now;
	}
}
