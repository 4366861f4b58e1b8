/*
 * Saves the record as indented JSON to save.json under the persistent data path and reads it back.
 * Nothing is sent anywhere, so synchronizing only reports success to the callback passed in.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace PhotoFinish.Storage
{
	// Keeps the MainRecord as JSON in the game's data folder.
	public class FileStorageStrategy : StorageStrategy
	{
		private Action<bool> _onSyncCb;

		public FileStorageStrategy(Action<bool> callback)
		{
			_onSyncCb = callback;
		}

		public static string SavePath
		{
			get { return Path.Combine(Application.persistentDataPath, "save.json"); }
		}

		public void SaveData(MainRecord record)
		{
			File.WriteAllText(SavePath, JsonConvert.SerializeObject(record, Formatting.Indented));
		}

		public void SynchronizeData()
		{
			_onSyncCb(true);
		}

		public MainRecord LoadData()
		{
			MainRecord record = null;
			if (File.Exists(SavePath))
			{
				try
				{
					record = JsonConvert.DeserializeObject<MainRecord>(File.ReadAllText(SavePath));
				}
				catch (Exception e)
				{
					Logger.Exception(e);
				}
			}
			// A missing or unreadable file gives an empty MainRecord instead of null, so callers
			// can read its fields directly.
			return record ?? new MainRecord();
		}
	}
}
