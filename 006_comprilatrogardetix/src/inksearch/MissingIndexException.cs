/*
 * Exception class that ServiceInitializer registers with ExceptionFactory under VO_MISSING_INDEX,
 * for runs that lack an index. It keeps no fields of its own. Each public constructor passes its
 * message and cause straight to Exception, the cause-only one with a null message, and a private
 * constructor handles deserialization.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
    /// Defines a exception class thrown when processing of a recognition engine runnable fail because of a missing index 
    /// object.
    /// </summary>
	[Serializable]
	public sealed class MissingIndexException : Exception
	{
		/// <summary>
		///  Constructs a missing index exception by empty index exception
		/// </summary>
		public MissingIndexException()
		{
		}

		/// <summary>
		///  Constructs a missing index exception by missing index exception
		/// </summary>
		/// <param name="message"> message the message to associate with this exception</param>
		public MissingIndexException(String message) :  base(message)
		{
			
		}

		/// <summary>
		///  Constructs a missing index exception by specifying the causing exception.
		/// </summary>
		/// <param name="cause">
		/// the cause of this exception, used as well to fill the message attribute of this exception with      the cause
		///              string
		/// </param>
		public MissingIndexException(Exception cause) : base(null, cause)
		{
		}

		/// <summary>
		///  Constructs a missing index exception by providing the message and the causing exception.
		/// </summary>
		/// <param name="message"> message the message to associate with this exception</param>
		/// <param name="cause">
		/// the cause of this exception, used as well to fill the message attribute of this exception with      the cause
		///              string
		/// </param>
		public MissingIndexException(String message, Exception cause) : base(message, cause)
		{
			
		}

		/// <summary>
		/// A serializable exception needs this constructor to be rebuilt from serialized data, for
		/// instance when it is thrown across an AppDomain. Private is enough in a sealed class
		/// because the serializer finds the constructor by reflection.
		/// </summary>
		private MissingIndexException(SerializationInfo info,  StreamingContext context) : base(info, context)
		{
		}
	}
}
