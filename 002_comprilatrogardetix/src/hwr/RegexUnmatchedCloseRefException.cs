/*
 * Sealed, serializable exception for a regex with an unmatched closing reference;
 * ServiceInitializer registers it with ExceptionFactory under VO_REGEX_UNMATCHED_CLOSE_REF.
 */
using System;
using System.Runtime.Serialization;
using com.prilatro.gardetix;

namespace com.prilatro.gardetix.hwr {

[Serializable()]
public sealed class RegexUnmatchedCloseRefException : global::System.Exception
{
    public RegexUnmatchedCloseRefException() : base()
    {
    }
    public RegexUnmatchedCloseRefException(string message) : base(message)
    {
    }
    /// <summary>
    /// The message is null here, so Exception supplies its default message while keeping the cause.
    /// </summary>
    public RegexUnmatchedCloseRefException(global::System.Exception cause) : base(null, cause)
    {
    }
    public RegexUnmatchedCloseRefException(string message, global::System.Exception cause) : base(message, cause)
    {
    }
    private RegexUnmatchedCloseRefException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}

}
