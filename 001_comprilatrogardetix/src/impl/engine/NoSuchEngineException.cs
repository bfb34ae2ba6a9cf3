/*
 * Exception with optional message and cause. The constructor taking only a cause passes a null
 * message, so the default Exception text is used.
 */
namespace com.prilatro.gardetix.impl.engine {



	using System.Runtime.Serialization;



	[System.Serializable]

	public sealed class NoSuchEngineException : System.Exception {

		/// <summary>
		/// Deserialization constructor, called by the runtime.
		/// </summary>
		private NoSuchEngineException(SerializationInfo info, StreamingContext context) : base(info, context) {

		}

		public NoSuchEngineException() { }

		public NoSuchEngineException(string message) : base(message) { }

		public NoSuchEngineException(System.Exception cause) : base(null, cause) { }

		public NoSuchEngineException(string message, System.Exception cause) : base(message, cause) { }

	}

}
