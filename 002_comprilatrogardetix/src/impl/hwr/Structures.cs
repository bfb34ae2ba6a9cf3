/*
 * Holds the numeric contracts shared with the native library: type codes, interface codes,
 * property and error codes, and sequential structs for input ranges. Many enums number their
 * members implicitly, so inserting or reordering a member changes every later value.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.impl.hwr {
/// <summary>
/// Implicit numbering from 300, so VO_Recognizer is 301 and VO_SegmentIterator is 323.
/// </summary>
public enum VO_HWR_T {
    VO_HandwritingContext = 300,
    VO_Recognizer,
    VO_UnstructuredInputRecognizer,
    VO_StructuredInputRecognizer,
    VO_Trainer,
    VO_WriterAdaptationTrainer,
    VO_DigitalTextMatcher,
    VO_Resource,
    VO_AlphabetKnowledge,
    VO_CursiveAlphabetKnowledge,
    VO_HandPrintedAlphabetKnowledge,
    VO_IsolatedAlphabetKnowledge,
    VO_LinguisticKnowledge,
    VO_Vocabulary,
    VO_LexicalUnit,
    VO_Lexicon,
    VO_OutOfLexicon,
    VO_Grammar,
    VO_SubsetKnowledge,
    VO_Archive,
    VO_WordIterator,
    VO_RecognitionResult,
    VO_CandidateIterator,
    VO_SegmentIterator
}

/// <summary>
/// VO_ILexicalUnit is 350 through VO_IDigitalTextMatcher at 358; a second run restarts at 400 for
/// VO_IAlphabet, with VO_ITrainingResultProvider at 402.
/// </summary>
public enum VO_HWR_I {
    VO_ILexicalUnit = 350,
    VO_ILexicon,
    VO_ISubsetKnowledge,
    VO_IWordIterator,
    VO_IRecognitionResult,
    VO_ICandidateIterator,
    VO_ISegmentIterator,
    VO_ITrainer,
    VO_IDigitalTextMatcher,
    VO_IAlphabet = 400,
    VO_IRecognitionResultProvider,
    VO_ITrainingResultProvider
}

/// <summary>
/// Values 0, 1 and 2; the public RecognitionMode casts these members, so reordering changes public
/// values.
/// </summary>
public enum VO_RECOGNITION_MODE {
    VO_AUTO,
    VO_ASYNCHRONOUS,
    VO_SYNCHRONOUS
}

/// <summary>
/// The two ends of the compromise setting: 0 and 255.
/// </summary>
public enum VO_SPEED_QUALITY_COMPROMISE {
    VO_MAXIMIZE_SPEED = 0,
    VO_MAXIMIZE_QUALITY = 0xFF
}

/// <summary>
/// VO_RESOURCE_VERSION is implicitly VO_RESOURCE_NAME plus 1.
/// </summary>
public enum VO_RESOURCE_PROP {
    VO_RESOURCE_NAME = 20119552,
    VO_RESOURCE_VERSION
}

public enum VO_RESOURCE_TPROP {
    VO_USER_RES_LIMIT = 0,
    VO_USER_RES_COUNT = 1
}

public enum VO_HANDWRITINGCONTEXT_PROP {
    VO_SPEED_QUALITY_COMPROMISE = 19660800
}

public enum VO_HANDWRITINGCONTEXT_TPROP {
    VO_USER_HWCTX_LIMIT = 0,
    VO_USER_HWCTX_COUNT = 1
}

/// <summary>
/// Two implicit runs: the second restarts at VO_REGEX_SUBEXP_IMBALANCE, so VO_INPUT_LIMIT_EXCEEDED
/// is that base plus 9.
/// </summary>
public enum VO_HWR_ERR {
    VO_MISSING_ALPHABET_KNOWLEDGE = 50462720,
    VO_MISSING_SOURCE,
    VO_CHAR_STROKE_LIMIT_EXCEEDED,
    VO_INCOMPLETE_TRAINING_SET,

    VO_REGEX_SUBEXP_IMBALANCE = 17104896,
    VO_REGEX_UNMATCHED_OPEN_SET,
    VO_REGEX_UNMATCHED_OPEN_REF,
    VO_REGEX_TRAILING_ESCAPE,
    VO_REGEX_INVALID_CHARACTER,
    VO_REGEX_INVALID_REFERENCE,
    VO_REGEX_UNMATCHED_CLOSE_SET,
    VO_REGEX_UNMATCHED_CLOSE_REF,
    VO_REGEX_UNESCAPED_OPERATOR,
    VO_INPUT_LIMIT_EXCEEDED
}

/// <summary>
/// Each property after VO_RECOGNITION_MODE is the one before plus 1.
/// </summary>
public enum VO_RECOGNIZER_PROP {
    VO_RECOGNITION_MODE = 19726336,
    VO_CHAR_CANDIDATE_LIST_SIZE,
    VO_WORD_CANDIDATE_LIST_SIZE,
    VO_TEXT_CANDIDATE_LIST_SIZE,
    VO_DISCARD_CASE_VARIATIONS
}

public enum VO_UNSTRUCTUREDINPUTRECOGNIZER_PROP {
    VO_DISABLE_MULTIPLE_LINES = 19791872
}

public enum VO_LEX_PROP {
    VO_WORD_COUNT = 20643840,
    VO_MAX_WORD_LENGTH = 20643841
}

public enum VO_VOCABULARY_PROP {
    VO_FREQUENCY_SCALE = 20512768,
    VO_RESERVED_RECOGNITION_PATHS,
    VO_DISABLE_CASING_RULES,
    VO_RECOGNITION_PATH_LIMIT
}

/// <summary>
/// Filled in two passes by ISegmentIteratorInvoker.GetInputRange: count first, then elements set to
/// a pinned array.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct voInputRange {
    unsafe public voInputRangeElement* elements;
    public uint count;
}

[StructLayout(LayoutKind.Sequential)]
public struct voInputRangeElement {
    public voInputItemLocator first;
    public voInputItemLocator last;
}

/// <summary>
/// Three short indices per locator, copied into InputItemLocator by SegmentIterator.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct voInputItemLocator {
    public short unitIndex;
    public short componentIndex;
    public short itemIndex;
} 

[StructLayout(LayoutKind.Sequential)]
public struct voLexiconInitializer {
    public byte enableWordRetrieval;
}
}
