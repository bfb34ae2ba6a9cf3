using System;
using System.Runtime.Serialization;

namespace com.prilatro.gardetix.impl.engine
{
    /// <summary>
    /// 	<para>Exception thrown when trying to access an engine object that does not
    ///     exist anymore.
    ///   </para>
    /// </summary>
    [Serializable]
    public sealed class NoSuchObjectException : Exception
    {
        /// <summary>
        /// Serialization constructor.
        /// </summary>
        private NoSuchObjectException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Construct a new NoSuchObjectException class instance.
        /// </summary>
        public NoSuchObjectException() : this(null, null)
        {
        }

        /// <summary>
        /// Construct a new NoSuchObjectException class instance.
        /// </summary>
        /// <param name="message">the detail message.</param>
        public NoSuchObjectException(string message) : this(message, null)
        {
        }

        /// <summary>
        /// Construct a new NoSuchObjectException class instance.
        /// </summary>
        /// <param name="cause">the cause.</param>
        public NoSuchObjectException(Exception cause) : this(null, cause)
        {
        }

        /// <summary>
        /// Construct a new NoSuchObjectException class instance.
        /// </summary>
        /// <param name="message">the detail message.</param>
        /// <param name="cause">the cause.</param>
        public NoSuchObjectException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
