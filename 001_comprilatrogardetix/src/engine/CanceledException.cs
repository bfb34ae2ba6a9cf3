/*
 * An exception type carrying only a message and an optional inner cause, with the usual public
 * constructors and the private constructor that serialization needs.
 */
namespace com.prilatro.gardetix.engine
{
    [System.Serializable]
    public sealed class CanceledException : System.Exception
    {
        public CanceledException() {}
        public CanceledException(string message) : base(message) {}
        /// <summary>
        /// Passing null as the message makes Exception report its default text while still keeping
        /// the cause.
        /// </summary>
        public CanceledException(System.Exception cause) : base(null, cause) {}
        public CanceledException(string message, System.Exception cause) : base(message, cause) {}
        private CanceledException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }
}
