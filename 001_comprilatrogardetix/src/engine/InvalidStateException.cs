/*
 * Thrown by the CheckDisposed methods of EngineObject and Engine when a disposed wrapper, or one
 * whose engine is disposed, is used.
 */
namespace com.prilatro.gardetix.engine
{
    [System.Serializable]
    public sealed class InvalidStateException : System.Exception
    {
        public InvalidStateException() {}
        public InvalidStateException(string message) : base(message) {}
        public InvalidStateException(System.Exception cause) : base(null, cause) {}
        public InvalidStateException(string message, System.Exception cause) : base(message, cause) {}
        /// <summary>
        /// Private because the class is sealed, and serialization still finds this constructor.
        /// </summary>
        private InvalidStateException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }
}
