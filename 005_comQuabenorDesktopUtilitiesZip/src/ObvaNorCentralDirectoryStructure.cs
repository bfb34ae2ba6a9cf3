/*
 * Holds the central directory as a list of file headers. The headers are parsed one after another
 * from a BinaryReader and written back in list order. Read reads a 4-byte signature before each
 * entry and stops at the first one that is not a file header signature.
 */
using System.Collections.Generic;
using System.IO;

namespace com.Quabenor.Desktop.Utilities.Zip
{
  public class ObvaNorCentralDirectoryStructure
  {
    public List<ObvaNorCentralDirectoryStructureHeader> HeaderList
    {
      get;
      set;
    }
    public ObvaNorCentralDirectoryStructure( )
    {
      HeaderList = new List<ObvaNorCentralDirectoryStructureHeader>( );
    }
    /// <summary>
    /// Sum of every header's StructureSize; 0 for an empty list.
    /// </summary>
    public uint StructureSize
    {
      get
      {
        uint size = 0;
        foreach ( ObvaNorCentralDirectoryStructureHeader cdsh in HeaderList )
        {
          size += cdsh.StructureSize;
        }
        return size;
      }
    }

    public long Read( BinaryReader br )
    {
      long startIndex = br.BaseStream.Position;
      HeaderList = new List<ObvaNorCentralDirectoryStructureHeader>( );
      bool eof = false;
      while ( !eof )
      {
        // The signature that ends the loop is also consumed, so the stream sits 4 bytes past it
        // and the returned count includes it. If each header's Read consumes 50 bytes, two headers
        // give 4+50+4+50+4 = 112.
        uint sig = br.ReadUInt32( );
        ObvaNorCentralDirectoryStructureHeader cdsh;
        switch ( sig )
        {
          case ObvaNorConstants.CentralDirectoryStructure_FileHeaderSignature:
            cdsh = new ObvaNorCentralDirectoryStructureHeader( );
            cdsh.Read( br );
            HeaderList.Add( cdsh );
            break;
          case ObvaNorConstants.CentralDirectoryStructure_DigitalSignatureSignature:
            eof = true;
            break;

          default:
            eof = true;
            break;
        }
      }
      return br.BaseStream.Position - startIndex;
    }

    internal void Write( BinaryWriter br )
    {
      foreach ( ObvaNorCentralDirectoryStructureHeader cdsh in HeaderList )
      {
        cdsh.Write( br );
      }
    }
  }
}
