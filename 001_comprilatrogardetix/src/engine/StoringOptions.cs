using System;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    /// <summary>
    /// 	<para>The supported options when storing an engine object.</para>
    /// </summary>
    [Flags]
    public enum StoringOptions
    {
        DEFAULT = 0,
        BIG_ENDIAN = (int) VO_STORING_OPTION_FLAG.VO_BIG_ENDIAN,
        LITTLE_ENDIAN = (int) VO_STORING_OPTION_FLAG.VO_LITTLE_ENDIAN,
    }
}
