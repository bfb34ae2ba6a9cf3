using System;
using System.Runtime.Serialization;

namespace com.prilatro.gardetix.impl.engine
{
    /// <summary>
    /// <para>Exception thrown when trying to access an engine object that does not
    ///     exist anymore.
    ///   </para>
    /// </summary>
    [Serializable]
    public sealed class NoSuchReferenceException : Exception
    {
        /// <summary>
        /// Serialization constructor.
        /// </summary>
        private NoSuchReferenceException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Construct a new NoSuchReferenceException class instance.
        /// </summary>
        public NoSuchReferenceException() : this(null, null)
        {
        }

        /// <summary>
        /// Construct a new NoSuchReferenceException class instance.
        /// </summary>
        /// <param name="message">the detail message.</param>
        public NoSuchReferenceException(String message) : this(message, null)
        {
        }

        /// <summary>
        /// Construct a new NoSuchReferenceException class instance.
        /// </summary>
        /// <param name="cause">the cause.</param>
        public NoSuchReferenceException(Exception cause) : this(null, cause)
        {
        }

        /// <summary>
        /// Construct a new NoSuchReferenceException class instance.
        /// </summary>
        /// <param name="message">the detail message.</param>
        /// <param name="cause">the cause.</param>
        public NoSuchReferenceException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
