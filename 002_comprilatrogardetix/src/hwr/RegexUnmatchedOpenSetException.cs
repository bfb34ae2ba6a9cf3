/*
 * Sealed, serializable exception for a regex with an unmatched opening set; ServiceInitializer
 * registers it with ExceptionFactory under VO_REGEX_UNMATCHED_OPEN_SET.
 */
using System;
using System.Runtime.Serialization;
using com.prilatro.gardetix;

namespace com.prilatro.gardetix.hwr {

[Serializable()]
public sealed class RegexUnmatchedOpenSetException : global::System.Exception
{
    public RegexUnmatchedOpenSetException() : base()
    {
    }
    public RegexUnmatchedOpenSetException(string message) : base(message)
    {
    }
    /// <summary>
    /// The message is null here, so Exception supplies its default message while keeping the cause.
    /// </summary>
    public RegexUnmatchedOpenSetException(global::System.Exception cause) : base(null, cause)
    {
    }
    public RegexUnmatchedOpenSetException(string message, global::System.Exception cause) : base(message, cause)
    {
    }
    private RegexUnmatchedOpenSetException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
}

}
