/*
 * Sealed, serializable exception for a regex with an unmatched closing set; ServiceInitializer
 * registers it with ExceptionFactory under VO_REGEX_UNMATCHED_CLOSE_SET.
 */
using System;
using System.Runtime.Serialization;
using com.prilatro.gardetix;

namespace com.prilatro.gardetix.hwr {

[Serializable()]
public sealed class RegexUnmatchedCloseSetException : global::System.Exception
{
    public RegexUnmatchedCloseSetException() : base()
    {
    }
    public RegexUnmatchedCloseSetException(string message) : base(message)
    {
    }
    /// <summary>
    /// The message is null here, so Exception supplies its default message while keeping the cause.
    /// </summary>
    public RegexUnmatchedCloseSetException(global::System.Exception cause) : base(null, cause)
    {
    }
    public RegexUnmatchedCloseSetException(string message, global::System.Exception cause) : base(message, cause)
    {
    }
    private RegexUnmatchedCloseSetException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}

}
