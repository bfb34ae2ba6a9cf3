using System;
using System.Runtime.Serialization;

namespace com.prilatro.gardetix.impl.engine
{
    /// <summary>
    ///   <para>Exception thrown when trying to get an interface that the engine object does
    ///     not support.
    ///   </para>
    /// </summary>
    [Serializable]
    public sealed class NoSuchInterfaceException : Exception
    {
        /// <summary>
        /// Serialization constructor.
        /// </summary>
        private NoSuchInterfaceException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Construct a new NoSuchInterfaceException class instance.
        /// </summary>
        public NoSuchInterfaceException() : this(null, null)
        {
        }

        /// <summary>
        /// Construct a new NoSuchInterfaceException class instance.
        /// </summary>
        /// <param name="message">the detail message.</param>
        public NoSuchInterfaceException(string message) : this(message, null)
        {
        }

        /// <summary>
        /// Construct a new NoSuchInterfaceException class instance.
        /// </summary>
        /// <param name="cause">the cause.</param>
        public NoSuchInterfaceException(Exception cause) : this(null, cause)
        {
        }

        /// <summary>
        /// Construct a new NoSuchInterfaceException class instance.
        /// </summary>
        /// <param name="message">the detail message.</param>
        /// <param name="cause">the cause.</param>
        public NoSuchInterfaceException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
