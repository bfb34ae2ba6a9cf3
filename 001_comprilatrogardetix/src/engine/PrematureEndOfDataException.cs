using System;
using System.Runtime.Serialization;

namespace com.prilatro.gardetix.engine
{

	/// <summary>
	/// Exception thrown when premature end of data occures while reading data from an input stream.
	/// </summary>
	[Serializable]
	public sealed class PrematureEndOfDataException : Exception
	{

		public PrematureEndOfDataException() : base()
		{
		}

		public PrematureEndOfDataException(string message) : base(message)
		{
		}

		public PrematureEndOfDataException(Exception cause) : base(null, cause)
		{
		}

		public PrematureEndOfDataException(string message, Exception cause) : base(message, cause)
		{
		}

		private PrematureEndOfDataException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}

}
