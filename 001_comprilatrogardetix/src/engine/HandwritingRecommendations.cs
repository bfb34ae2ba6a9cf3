using System;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    /// <summary>
    /// 	<para>The supported handwriting recommendation options in the context of a
    ///   <see cref="StructuredInput" />.</para>
    /// </summary>
    /// <seealso cref="StructuredInput.HandwritingRecommendations" />
    [Flags]
    public enum HandwritingRecommendations
    {
        NONE = (int) VO_HANDWRITING_RECOMMENDATION_FLAG.VO_NONE,
        SEPARATE_LETTERS = (int) VO_HANDWRITING_RECOMMENDATION_FLAG.VO_SEPARATE_LETTERS,
        WRITE_IN_CAPITALS = (int) VO_HANDWRITING_RECOMMENDATION_FLAG.VO_WRITE_IN_CAPITALS,
        SEPARATE_LETTERS_AND_WRITE_IN_CAPITALS = SEPARATE_LETTERS | WRITE_IN_CAPITALS
    }
}
