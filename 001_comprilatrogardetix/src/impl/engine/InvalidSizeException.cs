/*
 * Exception with message and cause constructors. Passing only a cause leaves the message null, so
 * the base Exception's default message applies.
 */
namespace com.prilatro.gardetix.impl.engine {



	using System.Runtime.Serialization;



	[System.Serializable]

	public sealed class InvalidSizeException : System.Exception {

		/// <summary>
		/// Deserialization constructor, called by the runtime.
		/// </summary>
		private InvalidSizeException(SerializationInfo info, StreamingContext context) : base(info, context) {

		}

		public InvalidSizeException() { }

		public InvalidSizeException(string message) : base(message) { }

		public InvalidSizeException(System.Exception cause) : base(null, cause) { }

		public InvalidSizeException(string message, System.Exception cause) : base(message, cause) { }

	}

}
