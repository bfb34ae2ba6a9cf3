using System;
using System.Runtime.Serialization;

namespace com.prilatro.gardetix.engine
{

	/// <summary>
	/// Exception thrown to indicate an attempt has been made to write a read-only property of an object.
	/// 
	/// @since 1.1
	/// </summary>
	[Serializable]
	public sealed class ReadOnlyPropertyException : Exception
	{

		public ReadOnlyPropertyException() : base()
		{
		}

		public ReadOnlyPropertyException(string message) : base(message)
		{
		}

		public ReadOnlyPropertyException(Exception cause) : base(null, cause)
		{
		}

		public ReadOnlyPropertyException(string message, Exception cause) : base(message, cause)
		{
		}

		private ReadOnlyPropertyException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
