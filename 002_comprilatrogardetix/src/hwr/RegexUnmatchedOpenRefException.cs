/*
 * Sealed, serializable exception for a regex with an unmatched opening reference;
 * ServiceInitializer registers it with ExceptionFactory under VO_REGEX_UNMATCHED_OPEN_REF.
 */
using System;
using System.Runtime.Serialization;
using com.prilatro.gardetix;

namespace com.prilatro.gardetix.hwr {

[Serializable()]
public sealed class RegexUnmatchedOpenRefException : global::System.Exception
{
    public RegexUnmatchedOpenRefException() : base()
    {
    }
    public RegexUnmatchedOpenRefException(string message) : base(message)
    {
    }
    /// <summary>
    /// The message is null here, so Exception supplies its default message while keeping the cause.
    /// </summary>
    public RegexUnmatchedOpenRefException(global::System.Exception cause) : base(null, cause)
    {
    }
    public RegexUnmatchedOpenRefException(string message, global::System.Exception cause) : base(message, cause)
    {
    }
    private RegexUnmatchedOpenRefException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}

}
