/*
 * Exception with optional message and cause. The cause-only constructor passes a null message, so
 * the base Exception's default message is shown.
 */
namespace com.prilatro.gardetix.impl.engine {



	using System.Runtime.Serialization;



	[System.Serializable]

	public sealed class InvalidCallbackException : System.Exception {

		/// <summary>
		/// Called by the runtime's serialization when an instance is deserialized.
		/// </summary>
		private InvalidCallbackException(SerializationInfo info, StreamingContext context) : base(info, context) {

		}

		public InvalidCallbackException() { }

		public InvalidCallbackException(string message) : base(message) { }

		public InvalidCallbackException(System.Exception cause) : base(null, cause) { }

		public InvalidCallbackException(string message, System.Exception cause) : base(message, cause) { }

	}

}
