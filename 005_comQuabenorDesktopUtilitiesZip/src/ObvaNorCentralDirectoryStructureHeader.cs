using System.IO;
using System.Text;

namespace com.Quabenor.Desktop.Utilities.Zip
{
  public class ObvaNorCentralDirectoryStructureHeader
  {
    public ushort VersionMadeBy { get; set; }
    public ushort VersionNeededToExtract { get; set; }
    public ushort GeneralPurposeBitFlag { get; set; }
    public ushort CompressionMethod { get; set; }
    public ushort LastModFileTime { get; set; }
    public ushort LastModFileDate { get; set; }
    public uint Crc32 { get; set; }
    public uint CompressedSize { get; set; }
    public uint UncompressedSize { get; set; }
    public ushort FileNameLength { get; set; }
    public ushort ExtraFieldLength { get; set; }
    public ushort FileCommentLength { get; set; }
    public ushort DiskNumberStart { get; set; }
    public ushort InternalFileAttributes { get; set; }
    public uint ExternalFileAttributes { get; set; }
    public uint RelativeOffsetOfLocalHeader { get; set; }
    public string FileName { get; set; }
    public byte[] ExtraField { get; set; }
    public string FileComment { get; set; }

    public bool Encrypted
    {
      get
      {
        return ( GeneralPurposeBitFlag & 1 ) == 1;
      }
    }
    public bool UnsupportedCompressionMethod
    {
      get
      {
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
    public uint StructureSize
    {
      get
      {
        return (uint)( 46 + FileNameLength + ExtraFieldLength + FileCommentLength );
      }
    }

    public long Read( BinaryReader br )
    {
      long startIndex = br.BaseStream.Position;

      VersionMadeBy = br.ReadUInt16( );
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
      FileCommentLength = br.ReadUInt16( );
      DiskNumberStart = br.ReadUInt16( );
      InternalFileAttributes = br.ReadUInt16( );
      ExternalFileAttributes = br.ReadUInt32( );
      RelativeOffsetOfLocalHeader = br.ReadUInt32( );

      if ( FileNameLength > 0 )
      {
        FileName = Encoding.UTF8.GetString( br.ReadBytes( FileNameLength ) );
      }

      if ( ExtraFieldLength > 0 )
      {
        ExtraField = br.ReadBytes( ExtraFieldLength );
      }

      if ( FileCommentLength > 0 )
      {
        FileComment = Encoding.UTF8.GetString( br.ReadBytes( FileCommentLength ) );
      }

      return br.BaseStream.Position - startIndex;
    }

    internal void Write( BinaryWriter br )
    {
      br.Write( ObvaNorConstants.CentralDirectoryStructure_FileHeaderSignature );
      br.Write( VersionMadeBy );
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
      br.Write( FileCommentLength );
      br.Write( DiskNumberStart );
      br.Write( InternalFileAttributes );
      br.Write( ExternalFileAttributes );
      br.Write( RelativeOffsetOfLocalHeader );

      if ( FileNameLength > 0 )
      {
        br.Write( Encoding.UTF8.GetBytes( FileName ) );
      }

      if ( ExtraFieldLength > 0 )
      {
        br.Write( ExtraField, 0, ExtraFieldLength );
      }

      if ( FileCommentLength > 0 )
      {
        br.Write( Encoding.UTF8.GetBytes( FileComment ) );
      }
    }
  }
}
