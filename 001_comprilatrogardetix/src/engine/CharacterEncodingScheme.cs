using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    /// <summary>
    /// <para>The supported character encoding schemes (ECS) to interpret an array
    ///   of bytes to characters.</para>
    /// </summary>
    /// <see cref="Charset.Ecs" />
    /// <seealso cref="CodedCharacterSet.Ecs" />
    public enum CharacterEncodingScheme
    {
        CHAR8 = (int) VO_CHARACTER_ENCODING_SCHEME.VO_CES_CHAR8,
        CHAR16 = (int) VO_CHARACTER_ENCODING_SCHEME.VO_CES_CHAR16,
        CHAR32 = (int) VO_CHARACTER_ENCODING_SCHEME.VO_CES_CHAR32,
        UTF_8 = (int) VO_CHARACTER_ENCODING_SCHEME.VO_CES_UTF_8
    }
}
