using System;
using System.Runtime.Serialization;

namespace com.prilatro.gardetix.impl.engine
{
    /// <summary>
    /// 	<para>Exception thrown when trying to get/set a property value that the
    ///     engine object does not support.
    ///   </para>
    /// </summary>
    [Serializable]
    public sealed class NoSuchPropertyException : Exception
    {
        /// <summary>
        /// Serialization constructor.
        /// </summary>
        private NoSuchPropertyException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Construct a new NoSuchPropertyException class instance.
        /// </summary>
        public NoSuchPropertyException() : this(null, null)
        {
        }

        /// <summary>
        /// Construct a new NoSuchPropertyException class instance.
        /// </summary>
        /// <param name="message">the detail message.</param>
        public NoSuchPropertyException(string message) : this(message, null)
        {
        }

        /// <summary>
        /// Construct a new NoSuchPropertyException class instance.
        /// </summary>
        /// <param name="cause">the cause.</param>
        public NoSuchPropertyException(Exception cause) : this(null, cause)
        {
        }

        /// <summary>
        /// Construct a new NoSuchPropertyException class instance.
        /// </summary>
        /// <param name="message">the detail message.</param>
        /// <param name="cause">the cause.</param>
        public NoSuchPropertyException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
