/*
 * Registers each handwriting type code with its managed wrapper class, and each handwriting error
 * code with its exception class. The registration happens in a static constructor. Initialize has
 * an empty body; calling it is enough to make the runtime run that constructor, so it must be
 * called before any native handwriting object is wrapped or any of these errors is mapped.
 * Pointer-returning invokers depend on these maps when they call EngineObjectFactory.Create.
 */
using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.impl.hwr {
/// <summary>
/// Static only: the private constructor prevents creating instances.
/// </summary>
public sealed class ServiceInitializer {
    /// <summary>
    /// C# runs this constructor once, before the first access to a static member such as
    /// Initialize.
    /// </summary>
    static ServiceInitializer() {
        // The 23 type registrations let EngineObjectFactory.Create choose the wrapper class from
        // Library.GetType's code, and the invokers' casts rely on that choice.
        EngineObjectFactory.Register((int)VO_HWR_T.VO_HandwritingContext, typeof(com.prilatro.gardetix.hwr.HandwritingContext));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_Recognizer, typeof(com.prilatro.gardetix.hwr.Recognizer));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_UnstructuredInputRecognizer, typeof(com.prilatro.gardetix.hwr.UnstructuredInputRecognizer));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_StructuredInputRecognizer, typeof(com.prilatro.gardetix.hwr.StructuredInputRecognizer));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_Trainer, typeof(com.prilatro.gardetix.hwr.Trainer));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_WriterAdaptationTrainer, typeof(com.prilatro.gardetix.hwr.WriterAdaptationTrainer));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_DigitalTextMatcher, typeof(com.prilatro.gardetix.hwr.DigitalTextMatcher));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_Resource, typeof(com.prilatro.gardetix.hwr.Resource));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_AlphabetKnowledge, typeof(com.prilatro.gardetix.hwr.AlphabetKnowledge));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_CursiveAlphabetKnowledge, typeof(com.prilatro.gardetix.hwr.CursiveAlphabetKnowledge));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_HandPrintedAlphabetKnowledge, typeof(com.prilatro.gardetix.hwr.HandPrintedAlphabetKnowledge));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_IsolatedAlphabetKnowledge, typeof(com.prilatro.gardetix.hwr.IsolatedAlphabetKnowledge));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_LinguisticKnowledge, typeof(com.prilatro.gardetix.hwr.LinguisticKnowledge));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_LexicalUnit, typeof(com.prilatro.gardetix.hwr.LexicalUnit));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_Lexicon, typeof(com.prilatro.gardetix.hwr.Lexicon));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_OutOfLexicon, typeof(com.prilatro.gardetix.hwr.OutOfLexicon));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_Grammar, typeof(com.prilatro.gardetix.hwr.Grammar));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_SubsetKnowledge, typeof(com.prilatro.gardetix.hwr.SubsetKnowledge));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_Archive, typeof(com.prilatro.gardetix.hwr.Archive));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_WordIterator, typeof(com.prilatro.gardetix.hwr.WordIterator));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_RecognitionResult, typeof(com.prilatro.gardetix.hwr.RecognitionResult));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_CandidateIterator, typeof(com.prilatro.gardetix.hwr.CandidateIterator));
        EngineObjectFactory.Register((int)VO_HWR_T.VO_SegmentIterator, typeof(com.prilatro.gardetix.hwr.SegmentIterator));
        // The 14 exception registrations tie VO_HWR_ERR codes to exception classes in
        // ExceptionFactory, including the four regex unmatched-set and unmatched-reference
        // exceptions.
        ExceptionFactory.Register((int)VO_HWR_ERR.VO_MISSING_ALPHABET_KNOWLEDGE, typeof(com.prilatro.gardetix.hwr.MissingAlphabetKnowledgeException));
        ExceptionFactory.Register((int)VO_HWR_ERR.VO_MISSING_SOURCE, typeof(com.prilatro.gardetix.hwr.MissingSourceException));
        ExceptionFactory.Register((int)VO_HWR_ERR.VO_CHAR_STROKE_LIMIT_EXCEEDED, typeof(com.prilatro.gardetix.hwr.CharStrokeLimitExceededException));
        ExceptionFactory.Register((int)VO_HWR_ERR.VO_INCOMPLETE_TRAINING_SET, typeof(com.prilatro.gardetix.hwr.IncompleteTrainingSetException));
        ExceptionFactory.Register((int)VO_HWR_ERR.VO_REGEX_SUBEXP_IMBALANCE, typeof(com.prilatro.gardetix.hwr.RegexSubExpImbalanceException));
        ExceptionFactory.Register((int)VO_HWR_ERR.VO_REGEX_UNMATCHED_OPEN_SET, typeof(com.prilatro.gardetix.hwr.RegexUnmatchedOpenSetException));
        ExceptionFactory.Register((int)VO_HWR_ERR.VO_REGEX_UNMATCHED_OPEN_REF, typeof(com.prilatro.gardetix.hwr.RegexUnmatchedOpenRefException));
        ExceptionFactory.Register((int)VO_HWR_ERR.VO_REGEX_TRAILING_ESCAPE, typeof(com.prilatro.gardetix.hwr.RegexTrailingEscapeException));
        ExceptionFactory.Register((int)VO_HWR_ERR.VO_REGEX_INVALID_CHARACTER, typeof(com.prilatro.gardetix.hwr.RegexInvalidCharacterException));
        ExceptionFactory.Register((int)VO_HWR_ERR.VO_REGEX_INVALID_REFERENCE, typeof(com.prilatro.gardetix.hwr.RegexInvalidReferenceException));
        ExceptionFactory.Register((int)VO_HWR_ERR.VO_REGEX_UNMATCHED_CLOSE_SET, typeof(com.prilatro.gardetix.hwr.RegexUnmatchedCloseSetException));
        ExceptionFactory.Register((int)VO_HWR_ERR.VO_REGEX_UNMATCHED_CLOSE_REF, typeof(com.prilatro.gardetix.hwr.RegexUnmatchedCloseRefException));
        ExceptionFactory.Register((int)VO_HWR_ERR.VO_REGEX_UNESCAPED_OPERATOR, typeof(com.prilatro.gardetix.hwr.RegexUnescapedOperatorException));
        ExceptionFactory.Register((int)VO_HWR_ERR.VO_INPUT_LIMIT_EXCEEDED, typeof(com.prilatro.gardetix.hwr.InputLimitExceededException));
    }

    /* Constructors */

    private ServiceInitializer() {
    }

    /// <summary>
    /// Empty on purpose: calling it triggers the static constructor once, and later calls do
    /// nothing.
    /// </summary>
    public static void Initialize() {
    } 
}
}
