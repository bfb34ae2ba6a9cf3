/*
 * Defines a sealed, serializable exception for an unrecognised serialization format; every
 * constructor forwards to Exception, and the private streaming constructor is the one
 * deserialization calls to rebuild it.
 */
using System;
using System.Runtime.Serialization;

namespace com.prilatro.gardetix.engine
{

	/// <summary>
	/// Exception thrown when unsupported serialization format is detected.
	/// </summary>
	[Serializable]
	public sealed class UnsupportedSerializationException : Exception
	{

		public UnsupportedSerializationException() : base()
		{
		}

		public UnsupportedSerializationException(string message) : base(message)
		{
		}

		public UnsupportedSerializationException(Exception cause) : base(null, cause)
		{
		}

		public UnsupportedSerializationException(string message, Exception cause) : base(message, cause)
		{
		}

		private UnsupportedSerializationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}

}
