/*
 * An exception type carrying only a message and an optional inner cause, with the usual public
 * constructors and the private constructor that serialization needs.
 */
namespace com.prilatro.gardetix.engine
{
    [System.Serializable]
    public sealed class InvalidCertificateException : System.Exception
    {
        public InvalidCertificateException() {}
        public InvalidCertificateException(string message) : base(message) {}
        /// <summary>
        /// A null message lets Exception supply its default text while the cause is kept.
        /// </summary>
        public InvalidCertificateException(System.Exception cause) : base(null, cause) {}
        public InvalidCertificateException(string message, System.Exception cause) : base(message, cause) {}
        private InvalidCertificateException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }
}
