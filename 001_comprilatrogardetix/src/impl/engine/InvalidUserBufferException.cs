/*
 * Exception offering the usual message and cause constructors. The cause-only form hands a null
 * message to the base class, which then substitutes its default message.
 */
namespace com.prilatro.gardetix.impl.engine {



	using System.Runtime.Serialization;



	[System.Serializable]

	public sealed class InvalidUserBufferException : System.Exception {

		/// <summary>
		/// Used by the runtime when deserializing an instance.
		/// </summary>
		private InvalidUserBufferException(SerializationInfo info, StreamingContext context) : base(info, context) {

		}

		public InvalidUserBufferException() { }

		public InvalidUserBufferException(string message) : base(message) { }

		public InvalidUserBufferException(System.Exception cause) : base(null, cause) { }

		public InvalidUserBufferException(string message, System.Exception cause) : base(message, cause) { }

	}

}
