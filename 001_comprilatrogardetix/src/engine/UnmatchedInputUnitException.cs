using System;
using System.Runtime.Serialization;

namespace com.prilatro.gardetix.engine
{

	/// <summary>
	/// Exception thrown when an unmatched input unit event is detected while adding strokes to a structured input.
	/// </summary>
	[Serializable]
	public sealed class UnmatchedInputUnitException : Exception
	{

		public UnmatchedInputUnitException() : base()
		{
		}

		public UnmatchedInputUnitException(string message) : base(message)
		{
		}

		public UnmatchedInputUnitException(Exception cause) : base(null, cause)
		{
		}

		public UnmatchedInputUnitException(string message, Exception cause) : base(message, cause)
		{
		}

		private UnmatchedInputUnitException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}

}
