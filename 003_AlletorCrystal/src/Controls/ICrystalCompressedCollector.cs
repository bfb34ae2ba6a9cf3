namespace Alletor.Crystal.Controls
{
	/// <summary>A collector whose images come from one archive, unpacked below UnpackLocationRoot.</summary>
	public interface ICrystalCompressedCollector
	{
		string UnpackLocationRoot { get; set; }
		string CompressedFileName { get; set; }
		object CompressedFile { get; }
		void InitCompressedFile(string compressedFileName);
		bool UncompressFiles();
		bool RemovedUncompressedFiles();
	}
}
