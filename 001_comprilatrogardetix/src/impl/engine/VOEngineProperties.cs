/*
 * Declares the integer constants and sequential structs shared with the native engine: encodings,
 * property IDs, error codes, interface and type IDs, flags and input unit types. The public engine
 * enums and ServiceInitializer take their numbers from these members, so changing a value here
 * changes what those mean.
 */
using System;
using System.Runtime.InteropServices;

namespace com.prilatro.gardetix.impl.engine {
public enum VO_CHARACTER_ENCODING_SCHEME {
  /// <summary>
  /// Members without an explicit value count up by one from the previous member, so CHAR16 is 1,
  /// CHAR32 is 2 and UTF_8 is 3, and CharacterEncodingScheme copies these numbers.
  /// </summary>
  VO_CES_CHAR8 = 0,
  VO_CES_CHAR16,
  VO_CES_CHAR32,
  VO_CES_UTF_8
}

public enum VO_ENGINEOBJECT_PROP {
  /// <summary>
  /// VO_ATTACH_REFERENCE_COUNT and VO_MEMORY_USAGE follow as 262145 and 262146.
  /// </summary>
  VO_USER_REFERENCE_COUNT = 262144,
  VO_ATTACH_REFERENCE_COUNT,
  VO_MEMORY_USAGE
}

public enum VO_ENGINEOBJECT_TPROP {
  VO_USER_OBJ_LIMIT,
  VO_USER_OBJ_COUNT
}

public enum VO_ENGINE_ERR {
  VO_NO_ERROR = 0,
  VO_INVALID_ARGUMENT = 16777216,
  VO_INVALID_OPERATION = 33554432,
  VO_INVALID_STATE = 50331648,
  VO_RUNTIME_ERROR = 67108864,
  VO_NO_SUCH_REFERENCE = 16842752,
  VO_NO_SUCH_ENGINE = 16842753,
  VO_NO_SUCH_OBJECT = 16842754,
  VO_INVALID_VERSION = 16908288,
  VO_INVALID_CERTIFICATE = 16908289,
  VO_INDEX_OUT_OF_BOUNDS = 16908290,
  VO_INVALID_OBJECT = 16908291,
  VO_INVALID_OPTION = 16908292,
  VO_INVALID_SIZE = 16908293,
  VO_NO_SUCH_ELEMENT = 16908294,
  VO_INVALID_USER_BUFFER = 16973824,
  VO_INVALID_CALLBACK = 16973825,
  VO_NO_SUCH_TYPE = 17039360,
  VO_TYPE_NOT_CONCRETE = 17039361,
  VO_NO_SUCH_CONSTRUCTOR = 17039362,
  VO_NO_SUCH_INTERFACE = 17039363,
  VO_NO_SUCH_PROPERTY = 17039364,
  VO_READ_ONLY_PROPERTY = 17039365,
  VO_UNSUPPORTED_SERIALIZATION = 17039366,
  VO_LIMIT_EXCEEDED = 50397184,
  VO_NOT_COMPILED = 50397185,
  VO_MODIFICATION_ACCESS_DENIED = 50397186,
  VO_UNMATCHED_INPUT_UNIT = 50397187,
  VO_OUT_OF_MEMORY = 67108865,
  VO_IO_FAILURE = 67108866,
  VO_PREMATURE_END_OF_DATA = 67108867,
  VO_INTERNAL_ERROR = 67108868,
  VO_CANCELED = 67108869
}

public enum VO_ENGINE_I {
  /// <summary>
  /// Interface IDs run from 150 through 164 in declaration order, so inserting a member shifts
  /// every later one.
  /// </summary>
  VO_IIterator = 150,
  VO_ICharset,
  VO_IAttachTarget,
  VO_ICompilable,
  VO_IInput,
  VO_IUnstructuredInput,
  VO_IFloatUnstructuredInput,
  VO_ILongUnstructuredInput,
  VO_IShortUnstructuredInput,
  VO_IStructuredInput,
  VO_IFloatStructuredInput,
  VO_ILongStructuredInput,
  VO_IShortStructuredInput,
  VO_IInputConsumer,
  VO_IRunnable
}

public enum VO_ENGINE_T {
  VO_Engine = 0,
  VO_EngineObject = 4,
  VO_Iterator = 8,
  VO_CodedCharacterSet = 100,
  VO_Charset = 101,
  VO_Input = 102,
  VO_UnstructuredInput = 103,
  VO_FloatUnstructuredInput = 104,
  VO_LongUnstructuredInput = 105,
  VO_ShortUnstructuredInput = 106,
  VO_StructuredInput = 107,
  VO_FloatStructuredInput = 108,
  VO_LongStructuredInput = 109,
  VO_ShortStructuredInput = 110
}

public enum VO_ENGINE_TPROP {
  VO_ENGINE_LIMIT,
  VO_ENGINE_COUNT,
  VO_SPEC_VERSION,
  VO_IMPL_VERSION,
  VO_MEM_STATS,
  VO_DEFAULT_CHARSET
}

/// <summary>
/// Each value is a single bit, so HandwritingRecommendations can OR them; SEPARATE_LETTERS |
/// WRITE_IN_CAPITALS gives 3.
/// </summary>
[Flags] public enum VO_HANDWRITING_RECOMMENDATION_FLAG {
  VO_NONE = 0,
  VO_SEPARATE_LETTERS = 1,
  VO_WRITE_IN_CAPITALS = 2
}

public enum VO_INPUT_UNIT_TYPE {
  /// <summary>
  /// VO_WORD, VO_SINGLE_LINE_TEXT and VO_MULTI_LINE_TEXT follow VO_CHAR as 33554433, 33554434 and
  /// 33554435, and InputUnit reuses these values.
  /// </summary>
  VO_GROUP = 16777216,
  VO_CHAR = 33554432,
  VO_WORD,
  VO_SINGLE_LINE_TEXT,
  VO_MULTI_LINE_TEXT
}

[Flags] public enum VO_STORING_OPTION_FLAG {
  VO_BIG_ENDIAN = 1,
  VO_LITTLE_ENDIAN = 2,
  VO_RAW = 4
}

/// <summary>
/// Sequential layout keeps fields in declared order in memory, so reordering the fields of any of
/// these structs changes the layout that native code sees.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct voCharsetInitializer {
  public unsafe void* ccs;
  public int ces;
  public int defaultChar;
}

[StructLayout(LayoutKind.Sequential)]
public struct voMemoryStatistics {
  public UInt32 currentMemoryUsage;
  public UInt32 maximumMemoryUsage;
  public UInt32 currentAllocationCount;
  public UInt32 totalAllocationCount;
}

[StructLayout(LayoutKind.Sequential)]
public struct voString {
  public unsafe byte* bytes;
  public Int32 byteCount;
}
}
