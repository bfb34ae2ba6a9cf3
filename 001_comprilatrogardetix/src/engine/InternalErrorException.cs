/*
 * An exception type carrying only a message and an optional inner cause, with the usual public
 * constructors and the private constructor that serialization needs.
 */
namespace com.prilatro.gardetix.engine
{
    [System.Serializable]
    public sealed class InternalErrorException : System.Exception
    {
        public InternalErrorException() {}
        public InternalErrorException(string message) : base(message) {}
        /// <summary>
        /// A null message makes Exception fall back to its default text while still keeping the
        /// cause.
        /// </summary>
        public InternalErrorException(System.Exception cause) : base(null, cause) {}
        public InternalErrorException(string message, System.Exception cause) : base(message, cause) {}
        private InternalErrorException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }
}
