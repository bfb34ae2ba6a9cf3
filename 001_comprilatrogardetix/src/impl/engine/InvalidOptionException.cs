/*
 * Exception carrying a message, a cause, or both. When only a cause is given, a null message makes
 * the base Exception supply its default text.
 */
namespace com.prilatro.gardetix.impl.engine {



	using System.Runtime.Serialization;



	[System.Serializable]

	public sealed class InvalidOptionException : System.Exception {

		/// <summary>
		/// Used when a serialized instance is read back.
		/// </summary>
		private InvalidOptionException(SerializationInfo info, StreamingContext context) : base(info, context) {

		}

		public InvalidOptionException() { }

		public InvalidOptionException(string message) : base(message) { }

		public InvalidOptionException(System.Exception cause) : base(null, cause) { }

		public InvalidOptionException(string message, System.Exception cause) : base(message, cause) { }

	}

}
