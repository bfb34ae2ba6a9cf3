using System;
using System.IO;

namespace com.Quabenor.Desktop.Utilities.Zip
{
  /// <summary>
  /// Passes reads and writes through to another stream, keeping the CRC-32 of the bytes that passed.
  /// Disposing it leaves the inner stream open.
  /// </summary>
  public class ObvaNorCrc32Stream : Stream
  {
    private static readonly uint[] _table = MakeTable( );
    private readonly Stream _inner;
    private uint _crc = 0xFFFFFFFF;

    public ObvaNorCrc32Stream( Stream inner )
    {
      _inner = inner;
    }

    public uint Crc32
    {
      get
      {
        return _crc ^ 0xFFFFFFFF;
      }
    }

    private static uint[] MakeTable( )
    {
      uint[] table = new uint[256];
      for ( uint n = 0; n < 256; n++ )
      {
        uint c = n;
        for ( int k = 0; k < 8; k++ )
        {
          c = ( c & 1 ) != 0 ? 0xEDB88320 ^ ( c >> 1 ) : c >> 1;
        }
        table[n] = c;
      }
      return table;
    }

    private void Update( byte[] buffer, int offset, int count )
    {
      for ( int i = offset; i < offset + count; i++ )
      {
        _crc = _table[( _crc ^ buffer[i] ) & 0xFF] ^ ( _crc >> 8 );
      }
    }

    public override int Read( byte[] buffer, int offset, int count )
    {
      int read = _inner.Read( buffer, offset, count );
      Update( buffer, offset, read );
      return read;
    }

    public override void Write( byte[] buffer, int offset, int count )
    {
      _inner.Write( buffer, offset, count );
      Update( buffer, offset, count );
    }

    public override bool CanRead { get { return _inner.CanRead; } }
    public override bool CanSeek { get { return false; } }
    public override bool CanWrite { get { return _inner.CanWrite; } }
    public override long Length { get { throw new NotSupportedException( ); } }
    public override long Position
    {
      get { throw new NotSupportedException( ); }
      set { throw new NotSupportedException( ); }
    }
    public override void Flush( )
    {
      _inner.Flush( );
    }
    public override long Seek( long offset, SeekOrigin origin )
    {
      throw new NotSupportedException( );
    }
    public override void SetLength( long value )
    {
      throw new NotSupportedException( );
    }
  }
}
