/*
 * Exception class that ServiceInitializer registers with ExceptionFactory under VO_MISSING_QUERY,
 * for runs that lack a query. It has no state of its own. The message and cause constructors hand
 * their arguments to Exception, the cause-only one with a null message, and a private constructor
 * supports serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

namespace com.prilatro.gardetix.inksearch
{
	/// <summary>
    /// Defines a exception class thrown when processing of a recognition engine runnable fail because of a missing query 
    /// object in the IInkSearchRunnable.
    /// </summary>
	[Serializable]
	public sealed class MissingQueryException : Exception
	{
		/// <summary>
		///  Constructs a missing query exception by empty query exception
		/// </summary>
		public MissingQueryException()
		{
		}

		/// <summary>
		///  Constructs a missing query exception by missing query exception
		/// </summary>
		/// <param name="message"> message the message to associate with this exception</param>
		public MissingQueryException(String message):base(message)
		{
			
		}

		/// <summary>
		///  Constructs a missing query exception by specifying the causing exception.
		/// </summary>
		/// <param name="cause">
		/// the cause of this exception, used as well to fill the message attribute of this exception with      the cause
		///              string
		/// </param>
		public MissingQueryException(Exception cause):base(null,cause)
		{

		}

		/// <summary>
		///  Constructs a missing query exception by providing the message and the causing exception.
		/// </summary>
		/// <param name="message"> message the message to associate with this exception</param>
		/// <param name="cause">
		/// the cause of this exception, used as well to fill the message attribute of this exception with      the cause
		///              string
		/// </param>
		public MissingQueryException(String message, Exception cause) : base(message, cause)
		{
			
		}

		/// <summary>
		/// This constructor is required alongside [Serializable] so the exception can be restored
		/// from serialized data, such as across AppDomains. A sealed class can keep it private
		/// because the serializer locates it by reflection.
		/// </summary>
		private MissingQueryException(SerializationInfo info,  StreamingContext context) : base(info, context)
		{
		}
	}
}
