/*
 * Reads and writes a digital signature block: a 16-bit length followed by that many bytes.
 */
using System.IO;

namespace com.Quabenor.Desktop.Utilities.Zip
{
  public class ObvaNorCentralDirectoryStructureDigitalSignature
  {
    public ushort SizeOfData
    {
      get;
      set;
    }
    public byte[] SignatureData
    {
      get;
      set;
    }
    /// <summary>
    /// Read starts after the signature value, while Write emits it first, so a written block is 4
    /// bytes longer than Read reports. SignatureData is left unset when the length is 0.
    /// </summary>
    public long Read( BinaryReader br )
    {
      long startIndex = br.BaseStream.Position;

      SizeOfData = br.ReadUInt16( );
      if ( SizeOfData > 0 )
      {
        SignatureData = br.ReadBytes( SizeOfData );
      }

      return br.BaseStream.Position - startIndex;
    }
    internal void Write( BinaryWriter br )
    {
      br.Write( ObvaNorConstants.CentralDirectoryStructure_DigitalSignatureSignature );
      br.Write( SizeOfData );
      if ( SizeOfData > 0 )
      {
        br.Write( SignatureData, 0, SizeOfData );
      }
    }
  }
}
