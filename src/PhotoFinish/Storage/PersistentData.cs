using System;
using System.Collections.Generic;
using UnityEngine;

namespace PhotoFinish.Storage
{
	public static class PersistentData
	{
		public static event Action OnSynchronize;

		private static StorageStrategy _strategy;
		private static List<RecordWriter> _writers = new List<RecordWriter>();
		private static bool _dirty;
		private static bool _syncRequested;

		// Reads the saved game into every writer; from then on their changes are saved.
		public static void Load(params RecordWriter[] writers)
		{
			_strategy = new FileStorageStrategy(OnSyncComplete);
			_writers = new List<RecordWriter>(writers);
			_dirty = false;
			_syncRequested = false;

			MainRecord record = _strategy.LoadData();
			if (record.user == null && PlayerPrefs.HasKey(PlayerPrefKeys.DeviceId))
			{
				// A save of the old versions, kept in PlayerPrefs, is read once, then kept in the new form.
				record = new PlayerPrefsStorageStrategy(OnSyncComplete).LoadData();
				_dirty = true;
			}
			foreach (RecordWriter writer in _writers)
			{
				writer.ReadRecord(record);
			}
		}

		public static void SetDirty(bool forceSync)
		{
			_dirty = true;
			_syncRequested |= forceSync;
		}

		// Called at the end of the frame: the setters mark the data dirty before they assign.
		public static void Save()
		{
			if (!_dirty || _strategy == null)
			{
				return;
			}
			_dirty = false;

			MainRecord record = new MainRecord();
			foreach (RecordWriter writer in _writers)
			{
				writer.WriteRecord(record);
			}
			_strategy.SaveData(record);

			if (_syncRequested)
			{
				_syncRequested = false;
				_strategy.SynchronizeData();
			}
		}

		private static void OnSyncComplete(bool success)
		{
			if (!success)
			{
				Logger.Warning("PersistentData: synchronization failed");
			}
			if (OnSynchronize != null)
			{
				OnSynchronize();
			}
		}
	}
}
