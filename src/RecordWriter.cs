/// <summary>
/// Implemented by each object whose state is saved; it copies that state into a MainRecord and back
/// out of one.
/// </summary>
public interface RecordWriter
{
	void WriteRecord(MainRecord mainRecord);
	void ReadRecord(MainRecord mainRecord);
}
