/*
 * Defines a sealed, serializable exception for a lookup that finds no matching element, with four
 * public constructors that forward to Exception and a private one that serialization uses to
 * rebuild an instance.
 */
using System;
using System.Runtime.Serialization;

namespace com.prilatro.gardetix.engine
{

	/// <summary>
	/// Exception thrown when no element matches the given parameter(s).
	/// </summary>
	[Serializable]
	public sealed class NoSuchElementException : Exception
	{

		public NoSuchElementException() : base()
		{
		}

		public NoSuchElementException(string message) : base(message)
		{
		}

		public NoSuchElementException(Exception cause) : base(null, cause)
		{
		}

		public NoSuchElementException(string message, Exception cause) : base(message, cause)
		{
		}

		private NoSuchElementException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
