/*
 * Defines a sealed, serializable exception for engine runtime errors; its constructors only
 * forward message and cause to Exception, and the private one restores an instance during
 * deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace com.prilatro.gardetix.engine
{

	/// <summary>
	/// Exception thrown when a runtime error occurs in GardeTix.
	/// 
	/// @since 1.2
	/// </summary>
	[Serializable]
	public sealed class RuntimeErrorException : Exception
	{

		public RuntimeErrorException() : base()
		{
		}

		public RuntimeErrorException(string message) : base(message)
		{
		}

		public RuntimeErrorException(Exception cause) : base(null, cause)
		{
		}

		public RuntimeErrorException(string message, Exception cause) : base(message, cause)
		{
		}

		private RuntimeErrorException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
