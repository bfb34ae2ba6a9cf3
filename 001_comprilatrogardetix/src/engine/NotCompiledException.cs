using System;
using System.Runtime.Serialization;

namespace com.prilatro.gardetix.engine
{

	/// <summary>
	/// Exception thrown when an operation requires a compiled model and the model is not compiled.
	/// </summary>
	[Serializable]
	public sealed class NotCompiledException : Exception
	{

		public NotCompiledException() : base()
		{
		}

		public NotCompiledException(string message) : base(message)
		{
		}

		public NotCompiledException(Exception cause) : base(null, cause)
		{
		}

		public NotCompiledException(string message, Exception cause) : base(message, cause)
		{
		}

		private NotCompiledException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}

}
