/*
 * Exception with message and cause constructors. A cause-only instance has a null message, so the
 * base Exception reports its default text.
 */
namespace com.prilatro.gardetix.impl.engine {



	using System.Runtime.Serialization;



	[System.Serializable]

	public sealed class NoSuchConstructorException : System.Exception {

		/// <summary>
		/// Used by the runtime to rebuild a serialized instance.
		/// </summary>
		private NoSuchConstructorException(SerializationInfo info, StreamingContext context) : base(info, context) {

		}

		public NoSuchConstructorException() { }

		public NoSuchConstructorException(string message) : base(message) { }

		public NoSuchConstructorException(System.Exception cause) : base(null, cause) { }

		public NoSuchConstructorException(string message, System.Exception cause) : base(message, cause) { }

	}

}
