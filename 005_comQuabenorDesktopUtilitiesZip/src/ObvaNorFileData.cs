/*
 * Holds an entry's raw data bytes, read as a block of a given size and written back unchanged.
 */
using System.IO;

namespace com.Quabenor.Desktop.Utilities.Zip
{
  public class ObvaNorFileData
  {
    public byte[] Data
    {
      get;
      set;
    }
    public long Read( BinaryReader br, long size )
    {
      long startIndex = br.BaseStream.Position;

      // The size is cast to int, so values above int.MaxValue turn negative and ReadBytes throws.
      // A short stream yields fewer bytes than requested.
      Data = br.ReadBytes( (int)size );

      return br.BaseStream.Position - startIndex;
    }

    internal void Write( BinaryWriter br )
    {
      br.Write( Data );
    }
  }
}
