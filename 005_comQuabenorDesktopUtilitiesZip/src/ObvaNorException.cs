/*
 * Defines the exception types of the zip library: a common base deriving from Exception, plus two
 * specific kinds for a bad CRC and a malformed archive. Callers can catch either kind through the
 * base type.
 */
using System;
using System.Runtime.Serialization;

namespace com.Quabenor.Desktop.Utilities.Zip
{
  #region base exceptions
  [Serializable]
  public class ObvaNorException : Exception
  {
    public ObvaNorException( )
      : base( ) { }
    public ObvaNorException( string message )
      : base( message ) { }

    public ObvaNorException( string message, Exception innerException )
      : base( message, innerException ) { }

    /// <summary>
    /// Serialization constructor, protected so that it is reached through runtime deserialization
    /// or from derived classes.
    /// </summary>
    protected ObvaNorException( SerializationInfo serializationInfo, StreamingContext streamingContext )
      : base( serializationInfo, streamingContext ) { }
  }
  #endregion

  #region Derived exceptions
  /// <summary>
  /// Each derived type only forwards its constructors to ObvaNorException and adds no members.
  /// </summary>
  [Serializable]
  public class InvalidCrcException : ObvaNorException
  {
    public InvalidCrcException( )
      : base( ) { }
    public InvalidCrcException( string message )
      : base( message ) { }

    public InvalidCrcException( string message, Exception innerException )
      : base( message, innerException ) { }

    protected InvalidCrcException( SerializationInfo serializationInfo, StreamingContext streamingContext )
      : base( serializationInfo, streamingContext ) { }
  }
  [Serializable]
  public class InvalidZipFileFormatException : ObvaNorException
  {
    public InvalidZipFileFormatException( )
      : base( ) { }
    public InvalidZipFileFormatException( string message )
      : base( message ) { }

    public InvalidZipFileFormatException( string message, Exception innerException )
      : base( message, innerException ) { }

    protected InvalidZipFileFormatException( SerializationInfo serializationInfo, StreamingContext streamingContext )
      : base( serializationInfo, streamingContext ) { }
  }
  #endregion
}
