/*
 * Reads and writes the end-of-central-directory record: disk numbers, entry counts, the size and
 * offset of the central directory, and an optional UTF-8 archive comment.
 */
using System.IO;
using System.Text;

namespace com.Quabenor.Desktop.Utilities.Zip
{
  public class ObvaNorEndOfCentralDirectoryRecord
  {
    public ushort NumberOfThisDisk
    {
      get;
      set;
    }
    public ushort NumberOfTheDiskWithTheStart
    {
      get;
      set;
    }
    public ushort TotalNumberOfEntriesOnThisDisk
    {
      get;
      set;
    }
    public ushort TotalNumberOfEntries
    {
      get;
      set;
    }
    public uint SizeOfTheCentralDirectory
    {
      get;
      set;
    }
    public uint OffsetOfStartOfCentralDirectory
    {
      get;
      set;
    }
    public ushort ZIPFileCommentLength
    {
      get;
      set;
    }
    public string ZIPFileComment
    {
      get;
      set;
    }
    /// <summary>
    /// Starts after the signature and reads 18 fixed bytes plus the comment, so a 5-byte comment
    /// returns 23. ZIPFileComment is left unset when the length is 0.
    /// </summary>
    public long Read( BinaryReader br )
    {
      long startIndex = br.BaseStream.Position;

      NumberOfThisDisk = br.ReadUInt16( );
      NumberOfTheDiskWithTheStart = br.ReadUInt16( );
      TotalNumberOfEntriesOnThisDisk = br.ReadUInt16( );
      TotalNumberOfEntries = br.ReadUInt16( );
      SizeOfTheCentralDirectory = br.ReadUInt32( );
      OffsetOfStartOfCentralDirectory = br.ReadUInt32( );
      ZIPFileCommentLength = br.ReadUInt16( );

      if ( ZIPFileCommentLength > 0 )
      {
        ZIPFileComment = Encoding.UTF8.GetString( br.ReadBytes( ZIPFileCommentLength ) );
      }

      return br.BaseStream.Position - startIndex;
    }

    internal void Write( BinaryWriter br )
    {
      br.Write( ObvaNorConstants.EndOfCentralDirectoryRecordSignature );
      br.Write( NumberOfThisDisk );
      br.Write( NumberOfTheDiskWithTheStart );
      br.Write( TotalNumberOfEntriesOnThisDisk );
      br.Write( TotalNumberOfEntries );
      br.Write( SizeOfTheCentralDirectory );
      br.Write( OffsetOfStartOfCentralDirectory );
      // The stored length is written as is, so it must equal the UTF-8 byte count of
      // ZIPFileComment for the record to be consistent. A comment with non-ASCII characters takes
      // more bytes than it has characters.
      br.Write( ZIPFileCommentLength );

      if ( ZIPFileCommentLength > 0 )
      {
        byte[] chars = Encoding.UTF8.GetBytes( ZIPFileComment );
        br.Write( chars );
      }
    }
  }
}
