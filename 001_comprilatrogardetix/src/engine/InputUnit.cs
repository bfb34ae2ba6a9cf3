using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    /// <summary>
    /// 	<para>Input structure units corresponding to the supported hierarchical groups and items
    ///     in a structured input.</para>
    /// </summary>
    /// <seealso cref="StructuredInput.StartInputUnit(InputUnit)" />
    /// <seealso cref="StructuredInput.EndInputUnit(InputUnit)" />
    /// <seealso cref="StructuredInput.AddString(string)" />
    /// <seealso cref="StructuredInput.AddString(Charset, byte[])" />
    public enum InputUnit
    {
        GROUP = (int) VO_INPUT_UNIT_TYPE.VO_GROUP,
        CHAR = (int) VO_INPUT_UNIT_TYPE.VO_CHAR,
        WORD = (int) VO_INPUT_UNIT_TYPE.VO_WORD,
        SINGLE_LINE_TEXT = (int) VO_INPUT_UNIT_TYPE.VO_SINGLE_LINE_TEXT,
        MULTI_LINE_TEXT = (int) VO_INPUT_UNIT_TYPE.VO_MULTI_LINE_TEXT
    }
}
