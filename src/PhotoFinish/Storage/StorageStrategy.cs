/*
 * The save backend behind PersistentData: it writes, synchronizes and loads a MainRecord.
 */
namespace PhotoFinish.Storage
{
	public interface StorageStrategy
	{
		void SaveData(MainRecord record);
		void SynchronizeData();
		MainRecord LoadData();
	}
}
