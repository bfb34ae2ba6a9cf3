/*
 * Carries the CRC-32 and the compressed and uncompressed sizes of one entry as three little-endian
 * 32-bit values.
 */
using System.IO;

namespace com.Quabenor.Desktop.Utilities.Zip
{
  public class ObvaNorDataDescriptor
  {
    public uint Crc32
    {
      get;
      set;
    }
    public uint CompressedSize
    {
      get;
      set;
    }
    public uint UncompressedSize
    {
      get;
      set;
    }
    /// <summary>
    /// Consumes exactly 12 bytes and expects the signature to be read already. Write prepends the
    /// signature, for 16 bytes in all.
    /// </summary>
    public long Read( BinaryReader br )
    {
      long startIndex = br.BaseStream.Position;

      Crc32 = br.ReadUInt32( );
      CompressedSize = br.ReadUInt32( );
      UncompressedSize = br.ReadUInt32( );

      return br.BaseStream.Position - startIndex;
    }

    internal void Write( BinaryWriter br )
    {
      br.Write( ObvaNorConstants.DataDescriptorSignature );
      br.Write( Crc32 );
      br.Write( CompressedSize );
      br.Write( UncompressedSize );
    }
  }
}
