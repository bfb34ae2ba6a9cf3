using System;
using System.Runtime.Serialization;

namespace com.prilatro.gardetix.impl.engine
{
    /// <summary>
    ///   <para>Exception thrown when trying to create an instance of a type that is not
    ///     concrete, i.e. abstract, interface, array or primitive type.
    ///  </para>
    /// </summary>
    [Serializable]
    public sealed class TypeNotConcreteException : Exception
    {
        /// <summary>
        /// Serialization constructor.
        /// </summary>
        private TypeNotConcreteException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Construct a new TypeNotConcreteException class instance.
        /// </summary>
        public TypeNotConcreteException() : this(null, null)
        {
        }

        /// <summary>
        /// Construct a new TypeNotConcreteException class instance.
        /// </summary>
        /// <param name="message">the detail message.</param>
        public TypeNotConcreteException(string message) : this(message, null)
        {
        }

        /// <summary>
        /// Construct a new TypeNotConcreteException class instance.
        /// </summary>
        /// <param name="cause">the cause.</param>
        public TypeNotConcreteException(Exception cause) : this(null, cause)
        {
        }

        /// <summary>
        /// Construct a new TypeNotConcreteException class instance.
        /// </summary>
        /// <param name="message">the detail message.</param>
        /// <param name="cause">the cause.</param>
        public TypeNotConcreteException(string message, Exception cause) : base(message, cause)
        {
        }
    }
}
