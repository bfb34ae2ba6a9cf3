/*
 * Models the local file header that precedes each entry's data: fixed fields for version, flags,
 * method, timestamp, CRC and sizes, followed by the file name and extra field. A header can be
 * filled from a central directory header, read from a stream or written back. It also derives
 * flags such as encryption and whether the method is one of the two handled.
 */
using System.IO;
using System.Text;

namespace com.Quabenor.Desktop.Utilities.Zip
{
  public class ObvaNorLocalFileHeader
  {
    public ushort VersionNeededToExtract
    {
      get;
      set;
    }
    public ushort GeneralPurposeBitFlag
    {
      get;
      set;
    }
    public ushort CompressionMethod
    {
      get;
      set;
    }
    public ushort LastModFileTime
    {
      get;
      set;
    }
    public ushort LastModFileDate
    {
      get;
      set;
    }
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
    public ushort FileNameLength
    {
      get;
      set;
    }
    public ushort ExtraFieldLength
    {
      get;
      set;
    }
    public string FileName
    {
      get;
      set;
    }
    /// <summary>
    /// A public field rather than a property; it is left unset when ExtraFieldLength is 0 after
    /// Read.
    /// </summary>
    public byte[] ExtraField;

    public bool Encrypted
    {
      get
      {
        // Bit 0 of the general purpose flag marks an encrypted entry.
        return ( GeneralPurposeBitFlag & 1 ) == 1;
      }
    }
    public bool UnsupportedCompressionMethod
    {
      get
      {
        // True for any method other than the STORED and DEFLATED constants.
        return ( CompressionMethod != ObvaNorConstants.STORED )
                && ( CompressionMethod != ObvaNorConstants.DEFLATED );
      }
    }
    public bool Compressed
    {
      get
      {
        return ( CompressionMethod & 8 ) == 8;
      }
    }
    public int StructureSize
    {
      get
      {
        // Header length on disk: the fixed LOCHDR part plus the name and the extra field. For
        // example, a 9-byte name and no extra field give LOCHDR + 9.
        return ObvaNorConstants.LOCHDR + FileNameLength + ExtraFieldLength;
      }
    }
    public ObvaNorLocalFileHeader( )
    {
    }

    /// <summary>
    /// Copies every field from the central directory header. ExtraField is the same array instance,
    /// so changing its bytes affects both headers.
    /// </summary>
    public ObvaNorLocalFileHeader( ObvaNorCentralDirectoryStructureHeader cdsh )
    {
      VersionNeededToExtract = cdsh.VersionNeededToExtract;
      GeneralPurposeBitFlag = cdsh.GeneralPurposeBitFlag;
      CompressionMethod = cdsh.CompressionMethod;
      LastModFileTime = cdsh.LastModFileTime;
      LastModFileDate = cdsh.LastModFileDate;
      Crc32 = cdsh.Crc32;
      CompressedSize = cdsh.CompressedSize;
      UncompressedSize = cdsh.UncompressedSize;
      FileNameLength = cdsh.FileNameLength;
      ExtraFieldLength = cdsh.ExtraFieldLength;
      FileName = cdsh.FileName;
      ExtraField = cdsh.ExtraField;
    }

    /// <summary>
    /// Starts after the signature, and the fixed fields take 26 bytes, so a 9-byte name and a
    /// 4-byte extra field return 39. FileName is left unset when its length is 0.
    /// </summary>
    public long Read( BinaryReader br )
    {
      long startIndex = br.BaseStream.Position;

      VersionNeededToExtract = br.ReadUInt16( );
      GeneralPurposeBitFlag = br.ReadUInt16( );
      CompressionMethod = br.ReadUInt16( );
      LastModFileTime = br.ReadUInt16( );
      LastModFileDate = br.ReadUInt16( );
      Crc32 = br.ReadUInt32( );
      CompressedSize = br.ReadUInt32( );
      UncompressedSize = br.ReadUInt32( );
      FileNameLength = br.ReadUInt16( );
      ExtraFieldLength = br.ReadUInt16( );

      if ( FileNameLength > 0 )
      {
        FileName = Encoding.UTF8.GetString( br.ReadBytes( FileNameLength ) );
      }

      if ( ExtraFieldLength > 0 )
      {
        ExtraField = br.ReadBytes( ExtraFieldLength );
      }

      return br.BaseStream.Position - startIndex;
    }

    internal void Write( BinaryWriter br )
    {
      br.Write( ObvaNorConstants.LocalFileHeaderSignature );
      br.Write( VersionNeededToExtract );
      br.Write( GeneralPurposeBitFlag );
      br.Write( CompressionMethod );
      br.Write( LastModFileTime );
      br.Write( LastModFileDate );
      br.Write( Crc32 );
      br.Write( CompressedSize );
      br.Write( UncompressedSize );
      br.Write( FileNameLength );
      br.Write( ExtraFieldLength );

      // FileNameLength is written as stored, so it must match the UTF-8 byte count of FileName or
      // the reader will misplace the fields that follow.
      if ( FileNameLength > 0 )
      {
        byte[] filenamechars = Encoding.UTF8.GetBytes( FileName );
        br.Write( filenamechars );
      }

      if ( ExtraFieldLength > 0 )
      {
        // Writes exactly ExtraFieldLength bytes from ExtraField, which must hold at least that
        // many.
        br.Write( ExtraField, 0, ExtraFieldLength );
      }
    }
  }
}
