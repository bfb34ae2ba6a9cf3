using System;
using System.Runtime.Serialization;

namespace com.prilatro.gardetix.engine
{

	/// <summary>
	/// Exception thrown when an attemp is made to modify a container that is stored as a resource in another container.
	/// 
	/// @since 1.1
	/// </summary>
	[Serializable]
	public sealed class ModificationAccessDeniedException : Exception
	{

		public ModificationAccessDeniedException() : base()
		{
		}

		public ModificationAccessDeniedException(string message) : base(message)
		{
		}

		public ModificationAccessDeniedException(Exception cause) : base(null, cause)
		{
		}

		public ModificationAccessDeniedException(string message, Exception cause) : base(message, cause)
		{
		}

		private ModificationAccessDeniedException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
