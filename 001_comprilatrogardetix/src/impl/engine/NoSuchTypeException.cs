using System;
using System.Runtime.Serialization;

namespace com.prilatro.gardetix.impl.engine
{
    /// <summary>
    /// 	<para>Exception thrown when trying to create an instance of an undefined
    ///     type.
    ///   </para>
    /// </summary>
    [Serializable]
    public sealed class NoSuchTypeException : Exception
    {
        /// <summary>
        /// Serialization constructor.
        /// </summary>
        private NoSuchTypeException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Construct a new NoSuchTypeException class instance.
        /// </summary>
        public NoSuchTypeException() : this(null, null)
        {
        }

        /// <summary>
        /// Construct a new NoSuchTypeException class instance.
        /// </summary>
        /// <param name="message">the detail message.</param>
        public NoSuchTypeException(string message) : this(message, null)
        {
        }

        /// <summary>
        /// Construct a new NoSuchTypeException class instance.
        /// </summary>
        /// <param name="cause">the cause.</param>
        public NoSuchTypeException(Exception cause) : this(null, cause)
        {
        }

        /// <summary>
        /// Construct a new NoSuchTypeException class instance.
        /// </summary>
        /// <param name="message">the detail message.</param>
        /// <param name="cause">the cause.</param>
        public NoSuchTypeException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
