/*
 * Declares the managed wrapper types for the handwriting-recognition layer of the engine:
 * resources (alphabet and linguistic knowledge, vocabularies, lexicons, lexical units), attach
 * targets (archive, text matcher), the handwriting context and recognizer, result and candidate
 * iterators, immutable input-range values, and exception types. Each wrapper passes an Engine and
 * a raw native pointer up to EngineObject. Its operations forward to invoker objects or call
 * Library directly with a native type or property id. The Create factories check the engine for
 * null, allocate the native object through Library.CreateObject and wrap the returned pointer. The
 * static constructors of Resource and HandwritingContext run ServiceInitializer.Initialize before
 * any member of those hierarchies is first used.
 */
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.impl.hwr;
using System;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using ServiceInitializer = com.prilatro.gardetix.impl.hwr.ServiceInitializer;

namespace com.prilatro.gardetix.hwr {
    public abstract class Resource : EngineObject {
        /// <summary>
        /// Public const, so its value is compiled into calling assemblies; changing it requires
        /// recompiling them. ResetUserLimit below does not read it.
        /// </summary>
        public const int DEFAULT_USER_LIMIT = 128;

        /// <summary>
        /// Anchored pattern that accepts a whole string made only of ASCII letters, digits,
        /// underscore, plus, slash, minus and dot. Because of the trailing `*`, the empty string
        /// also matches.
        /// </summary>
        static readonly Regex REGEX = new Regex("^[a-zA-Z0-9_\\+\\/\\-\\.]*$");

        /// <summary>
        /// Runs once, before the first static member access or instance creation of Resource or any
        /// subclass, so the services are initialized before any resource wrapper touches the native
        /// library.
        /// </summary>
        static Resource() {
            ServiceInitializer.Initialize();
        }

        /// <summary>
        /// Acts on the Resource type within the given engine, not on one object: SetTypeProperty
        /// receives the engine handle and the type id but no object handle. The value pointer is
        /// null with size 4. The null check comes first because engine.NativeReference would
        /// otherwise be dereferenced on null.
        /// </summary>
        public static unsafe void ResetUserLimit(Engine engine) {
            if (engine == null) {
                throw new NullReferenceException("invald engine: null is not allowed");
            }
            Library.SetTypeProperty(engine.NativeReference, (int)VO_HWR_T.VO_Resource, (int)VO_RESOURCE_TPROP.VO_USER_RES_LIMIT, null, 4);
        }

        /// <summary>
        /// Hides rather than overrides the base Clone, so the typed version only runs when called
        /// through a Resource-typed (or derived) reference. The cast relies on base.Clone returning
        /// an object of this runtime type and throws InvalidCastException otherwise.
        /// </summary>
        public new Resource Clone() {
            return (Resource)base.Clone();
        }

        /// <summary>
        /// Internal, so outside code cannot wrap arbitrary pointers. Instances come from factories
        /// or invokers in this assembly.
        /// </summary>
        internal unsafe Resource(Engine engine, void* reference) : base(engine, reference) {
        }
    }

    /// <summary>
    /// Base for the alphabet resources. It only exposes symbol enumeration, and every call goes
    /// through one shared invoker.
    /// </summary>
    public abstract class AlphabetKnowledge : Resource, IAlphabet {
        public uint SymbolCount {
            get { return iAlphabetInvoker.GetSymbolCount(this); }
        }

        /// <summary>
        /// Returns the symbol as a managed string. Pair it with SymbolCount to enumerate all
        /// symbols.
        /// </summary>
        public string GetSymbolAt(uint index) {
            return iAlphabetInvoker.GetSymbolAt(this, index);
        }

        /// <summary>
        /// Same lookup as the string overload, but returns the raw bytes of the symbol encoded in
        /// the requested charset.
        /// </summary>
        public byte[] GetSymbolAt(uint index, Charset charset) {
            return iAlphabetInvoker.GetSymbolAt(this, index, charset);
        }

        public new AlphabetKnowledge Clone() {
            return (AlphabetKnowledge)base.Clone();
        }

        internal unsafe AlphabetKnowledge(Engine engine, void* reference) : base(engine, reference) {
        }

        /// <summary>
        /// Static, so a single invoker instance serves every AlphabetKnowledge of every subtype.
        /// </summary>
        private readonly static IAlphabetInvoker iAlphabetInvoker = new IAlphabetInvoker();
    }

    /// <summary>
    /// Archive is a resource that other engine objects can be attached to and enumerated by index.
    /// </summary>
    public sealed class Archive : Resource, IAttachTarget {
        /// <summary>
        /// Validates engine before reading engine.NativeReference. The native object is created
        /// first, then wrapped, so a failure in CreateObject produces no managed wrapper.
        /// </summary>
        public static unsafe Archive Create(Engine engine) {
            if (engine == null) {
                throw new NullReferenceException("invalid parent engine: null is not allowed");
            }
            return new Archive(engine, Library.CreateObject(engine.NativeReference, (int)VO_HWR_T.VO_Archive));
        }

        /// <summary>
        /// Current number of attached objects, read from the native side on each access rather than
        /// cached.
        /// </summary>
        public uint AttachedCount {
            get { return iAttachTargetInvoker.GetAttachedCount(this); }
        }

        /// <summary>
        /// Attach and Detach go straight to the invoker with this archive as the target. Nothing on
        /// the managed side tracks the attached set.
        /// </summary>
        public void Attach(EngineObject obj) {
            iAttachTargetInvoker.Attach(this, obj);
        }

        public void Detach(EngineObject obj) {
            iAttachTargetInvoker.Detach(this, obj);
        }

        public EngineObject GetAttachedAt(uint index) {
            return iAttachTargetInvoker.GetAttachedAt(this, index);
        }

        public new Archive Clone() {
            return (Archive)base.Clone();
        }

        internal unsafe Archive(Engine engine, void* reference) : base(engine, reference) {
        }

        private readonly static IAttachTargetInvoker iAttachTargetInvoker = new IAttachTargetInvoker();
    }

    /// <summary>
    /// Non-sealed iterator over recognition candidates. Each member reads the candidate at the
    /// iterator's current native position.
    /// </summary>
    public class CandidateIterator : Iterator {
        public string GetLabel() {
            return iCandidateIteratorInvoker.GetLabel(this);
        }

        /// <summary>
        /// Byte-array variant of GetLabel, encoded in the given charset instead of returned as a
        /// string.
        /// </summary>
        public byte[] GetLabel(Charset charset) {
            return iCandidateIteratorInvoker.GetLabel(this, charset);
        }

        public float NormalizedRecognitionScore {
            get { return iCandidateIteratorInvoker.GetNormalizedRecognitionScore(this); }
        }

        /// <summary>
        /// Each access asks the invoker again, so it yields a SegmentIterator for the candidate the
        /// iterator currently points at.
        /// </summary>
        public SegmentIterator Segments {
            get { return iCandidateIteratorInvoker.GetSegments(this); }
        }

        public new CandidateIterator Clone() {
            return (CandidateIterator)base.Clone();
        }

        internal unsafe CandidateIterator(Engine engine, void* reference) : base(engine, reference) {
        }

        /// <summary>
        /// Shared by all CandidateIterator instances, like the other static invokers in this file.
        /// </summary>
        private readonly static ICandidateIteratorInvoker iCandidateIteratorInvoker = new ICandidateIteratorInvoker();
    }

    /// <summary>
    /// Serializable exception carrying only a message and an inner exception. The private
    /// constructor is the one the runtime serializer uses to rebuild it.
    /// </summary>
    [Serializable]
    public sealed class CharStrokeLimitExceededException : Exception {
        public CharStrokeLimitExceededException() {
        }

        public CharStrokeLimitExceededException(String message) : base(message) {
        }

        /// <summary>
        /// Passes a null message, so Exception.Message falls back to the runtime's default text
        /// while InnerException holds cause.
        /// </summary>
        public CharStrokeLimitExceededException(Exception cause) : base(null, cause) {
        }

        public CharStrokeLimitExceededException(String message, Exception cause) : base(message, cause) {
        }

        /// <summary>
        /// Required for [Serializable] exceptions. Removing it breaks deserialization even though
        /// nothing here calls it.
        /// </summary>
        private CharStrokeLimitExceededException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }

    /// <summary>
    /// Adds no members of its own. It only narrows the Clone return type over AlphabetKnowledge.
    /// </summary>
    public sealed class CursiveAlphabetKnowledge : AlphabetKnowledge {
        public new CursiveAlphabetKnowledge Clone() {
            return (CursiveAlphabetKnowledge)base.Clone();
        }

        internal unsafe CursiveAlphabetKnowledge(Engine engine, void* reference) : base(engine, reference) {
        }
    }

    /// <summary>
    /// Derives from EngineObject rather than Resource, so Resource's static constructor and
    /// ResetUserLimit do not apply to it. It combines an attach target with string matching.
    /// </summary>
    public sealed class DigitalTextMatcher : EngineObject, IAttachTarget {
        public static unsafe DigitalTextMatcher Create(Engine engine) {
            if (engine == null) {
                throw new NullReferenceException("invalid parent engine: null is not allowed");
            }
            // Same create-then-wrap sequence as Archive.Create, using the matcher's own type id.
            return new DigitalTextMatcher(engine, Library.CreateObject(engine.NativeReference, (int)VO_HWR_T.VO_DigitalTextMatcher));
        }

        public uint AttachedCount {
            get { return iAttachTargetInvoker.GetAttachedCount(this); }
        }

        public void Attach(EngineObject obj) {
            iAttachTargetInvoker.Attach(this, obj);
        }

        public void Detach(EngineObject obj) {
            iAttachTargetInvoker.Detach(this, obj);
        }

        public EngineObject GetAttachedAt(uint index) {
            return iAttachTargetInvoker.GetAttachedAt(this, index);
        }

        /// <summary>
        /// Asks the native matcher whether the given managed string matches. The result depends on
        /// whatever is attached at call time.
        /// </summary>
        public bool Matches(string str) {
            return iDigitalTextMatcherInvoker.Matches(this, str);
        }

        /// <summary>
        /// Byte-level variant: the charset argument comes before the bytes, unlike the
        /// charset-first ordering used by Lexicon.AddWord.
        /// </summary>
        public bool Matches(Charset charset, byte[] str) {
            return iDigitalTextMatcherInvoker.Matches(this, charset, str);
        }

        public new DigitalTextMatcher Clone() {
            return (DigitalTextMatcher)base.Clone();
        }

        internal unsafe DigitalTextMatcher(Engine engine, void* reference) : base(engine, reference) {
        }

        /// <summary>
        /// This class keeps two separate static invokers, one for attach operations and one for
        /// matching.
        /// </summary>
        private readonly static IAttachTargetInvoker iAttachTargetInvoker = new IAttachTargetInvoker();

        private readonly static IDigitalTextMatcherInvoker iDigitalTextMatcherInvoker = new IDigitalTextMatcherInvoker();
    }

    /// <summary>
    /// Intermediate abstract type shared by grammars and vocabularies. It adds only the typed
    /// Clone.
    /// </summary>
    public abstract class LinguisticKnowledge : Resource {
        public new LinguisticKnowledge Clone() {
            return (LinguisticKnowledge)base.Clone();
        }

        internal unsafe LinguisticKnowledge(Engine engine, void* reference) : base(engine, reference) {
        }
    }

    /// <summary>
    /// No Create factory is declared here, and the constructor is internal, so Grammar instances
    /// are only produced inside this assembly.
    /// </summary>
    public sealed class Grammar : LinguisticKnowledge {
        public new Grammar Clone() {
            return (Grammar)base.Clone();
        }

        internal unsafe Grammar(Engine engine, void* reference) : base(engine, reference) {
        }
    }

    public sealed class HandPrintedAlphabetKnowledge : AlphabetKnowledge {
        public new HandPrintedAlphabetKnowledge Clone() {
            return (HandPrintedAlphabetKnowledge)base.Clone();
        }

        internal unsafe HandPrintedAlphabetKnowledge(Engine engine, void* reference) : base(engine, reference) {
        }
    }

    /// <summary>
    /// Abstract base for objects that consume input and accept attached resources. It owns the
    /// input Source, Clear, and instance-level properties such as the speed/quality setting.
    /// </summary>
    public abstract class HandwritingContext : EngineObject, IAttachTarget, IInputConsumer {
        public const int DEFAULT_USER_LIMIT = 128;
        /// <summary>
        /// Assigned in the static constructor rather than inline, together with the input-consumer
        /// invoker declared further down.
        /// </summary>
        private readonly static IAttachTargetInvoker iAttachTargetInvoker;

        /// <summary>
        /// Assigns both invokers before calling ServiceInitializer.Initialize. It runs before any
        /// HandwritingContext or Recognizer is created or any of its static members is used.
        /// </summary>
        static HandwritingContext() {
            iAttachTargetInvoker = new IAttachTargetInvoker();
            iInputConsumerInvoker = new IInputConsumerInvoker();
            ServiceInitializer.Initialize();
        }

        /// <summary>
        /// Type-level setting for HandwritingContext within one engine, passed through
        /// SetTypeProperty with a null value of size 4. It never reaches an individual context.
        /// </summary>
        public static unsafe void ResetUserLimit(Engine engine) {
            if (engine == null) {
                throw new NullReferenceException("invald engine: null is not allowed");
            }
            // Uses the handwriting-context type and property ids. Copying Resource.ResetUserLimit
            // without changing both ids would target the resource limit instead.
            Library.SetTypeProperty(engine.NativeReference, (int)VO_HWR_T.VO_HandwritingContext, (int)VO_HANDWRITINGCONTEXT_TPROP.VO_USER_HWCTX_LIMIT, null, 4);
        }

        public uint AttachedCount {
            get { return iAttachTargetInvoker.GetAttachedCount(this); }
        }

        public void Attach(EngineObject obj) {
            iAttachTargetInvoker.Attach(this, obj);
        }

        public void Detach(EngineObject obj) {
            iAttachTargetInvoker.Detach(this, obj);
        }

        public EngineObject GetAttachedAt(uint index) {
            return iAttachTargetInvoker.GetAttachedAt(this, index);
        }

        /// <summary>
        /// Instance-level property: both the engine handle and this object's handle are passed. The
        /// null value is given with size 1, unlike the size-4 limits, so keep the size paired with
        /// the property id.
        /// </summary>
        public unsafe void ResetSpeedQualityCompromise() {
            Library.SetProperty(this.Engine.NativeReference, this.NativeReference, (int)VO_HANDWRITINGCONTEXT_PROP.VO_SPEED_QUALITY_COMPROMISE, null, 1);
        }

        private readonly static IInputConsumerInvoker iInputConsumerInvoker;

        /// <summary>
        /// keepMemory is passed through unchanged to the invoker's Clear.
        /// </summary>
        public void Clear(bool keepMemory) {
            iInputConsumerInvoker.Clear(this, keepMemory);
        }

        /// <summary>
        /// Both getter and setter delegate to the invoker, so the managed object keeps no copy of
        /// the source.
        /// </summary>
        public IInput Source {
            get { return iInputConsumerInvoker.GetSource(this); }
            set { iInputConsumerInvoker.SetSource(this, value); }
        }

        public new HandwritingContext Clone() {
            return (HandwritingContext)base.Clone();
        }

        /// <summary>
        /// Protected rather than internal, unlike the other wrapper constructors here, so derived
        /// classes in other assemblies can chain to it.
        /// </summary>
        protected unsafe HandwritingContext(Engine engine, void* reference) : base(engine, reference) {
        }
    }

    [Serializable]
    public sealed class IncompleteTrainingSetException : Exception {
        public IncompleteTrainingSetException() {
        }

        public IncompleteTrainingSetException(String message) : base(message) {
        }

        public IncompleteTrainingSetException(Exception cause) : base(null, cause) {
        }

        public IncompleteTrainingSetException(String message, Exception cause) : base(message, cause) {
        }

        private IncompleteTrainingSetException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }

    /// <summary>
    /// Immutable address of one input item as three short indices: unit, then component, then item.
    /// The constructor performs no range checks, so negative values are stored as given.
    /// </summary>
    public class InputItemLocator {
        private readonly short unitIndex;

        public short UnitIndex {
            get { return unitIndex; }
        }

        private readonly short componentIndex;

        public short ComponentIndex {
            get { return componentIndex; }
        }

        private readonly short itemIndex;

        public short ItemIndex {
            get { return itemIndex; }
        }

        /// <summary>
        /// Example: new InputItemLocator(0, 2, 5) names item 5 of component 2 of unit 0.
        /// </summary>
        public InputItemLocator(short unitIndex, short componentIndex, short itemIndex) {
            this.unitIndex = unitIndex;
            this.componentIndex = componentIndex;
            this.itemIndex = itemIndex;
        }
    }

    [Serializable]
    public sealed class InputLimitExceededException : Exception {
        public InputLimitExceededException() {
        }

        public InputLimitExceededException(String message) : base(message) {
        }

        public InputLimitExceededException(Exception cause) : base(null, cause) {
        }

        public InputLimitExceededException(String message, Exception cause) : base(message, cause) {
        }

        private InputLimitExceededException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }

    /// <summary>
    /// Immutable, ordered list of InputRangeElement values, protected from outside mutation by
    /// copying on the way in and on the way out.
    /// </summary>
    public sealed class InputRange {
        private readonly InputRangeElement[] elements;

        /// <summary>
        /// Allocates and fills a fresh array on every read. Callers may modify the returned array
        /// freely, but loops should read it once. The copy is shallow, which is harmless because
        /// the elements are immutable.
        /// </summary>
        public InputRangeElement[] Elements {
            get {
                int size = elements.Length;
                InputRangeElement[] cpy = new InputRangeElement[size];
                Array.Copy(elements, 0, cpy, 0, size);
                return cpy;
            }
        }

        /// <summary>
        /// Reads the stored array's length without copying, so prefer it over Elements.Length.
        /// </summary>
        public uint Count {
            get { return (uint)elements.Length; }
        }

        /// <summary>
        /// Copies the caller's array, so later changes to it do not affect the range. Example:
        /// building from an array of 3 and then setting arr[0] = null leaves Count 3 and the first
        /// element intact. A null array throws at elements.Length.
        /// </summary>
        public InputRange(InputRangeElement[] elements) {
            int size = elements.Length;
            this.elements = new InputRangeElement[size];
            Array.Copy(elements, 0, this.elements, 0, size);
        }
    }

    /// <summary>
    /// Pair of locators bounding one span of input. Neither is checked for null or for first
    /// preceding last.
    /// </summary>
    public sealed class InputRangeElement {
        private readonly InputItemLocator first;

        public InputItemLocator First {
            get { return first; }
        }

        private readonly InputItemLocator last;

        public InputItemLocator Last {
            get { return last; }
        }

        public InputRangeElement(InputItemLocator first, InputItemLocator last) {
            this.first = first;
            this.last = last;
        }
    }

    /// <summary>
    /// Like the other alphabet subtypes, it adds only the typed Clone.
    /// </summary>
    public sealed class IsolatedAlphabetKnowledge : AlphabetKnowledge {
        public new IsolatedAlphabetKnowledge Clone() {
            return (IsolatedAlphabetKnowledge)base.Clone();
        }

        internal unsafe IsolatedAlphabetKnowledge(Engine engine, void* reference) : base(engine, reference) {
        }
    }

    /// <summary>
    /// Abstract base for word sources. Its Reset methods pass a null value to instance-level native
    /// properties.
    /// </summary>
    public abstract class Vocabulary : LinguisticKnowledge {
        public unsafe void ResetFrequencyScale() {
            // Sizes differ per property: 4 for the frequency scale and the two path settings, 1
            // for the casing-rules flag.
            Library.SetProperty(this.Engine.NativeReference, this.NativeReference, (int)VO_VOCABULARY_PROP.VO_FREQUENCY_SCALE, null, 4);
        }

        public unsafe void ResetReservedRecognitionPaths() {
            Library.SetProperty(this.Engine.NativeReference, this.NativeReference, (int)VO_VOCABULARY_PROP.VO_RESERVED_RECOGNITION_PATHS, null, 4);
        }

        public unsafe void ResetRecognitionPathLimit() {
            Library.SetProperty(this.Engine.NativeReference, this.NativeReference, (int)VO_VOCABULARY_PROP.VO_RECOGNITION_PATH_LIMIT, null, 4);
        }

        public unsafe void ResetDisableCasingRules() {
            Library.SetProperty(this.Engine.NativeReference, this.NativeReference, (int)VO_VOCABULARY_PROP.VO_DISABLE_CASING_RULES, null, 1);
        }

        public new Vocabulary Clone() {
            return (Vocabulary)base.Clone();
        }

        internal unsafe Vocabulary(Engine engine, void* reference) : base(engine, reference) {
        }
    }

    public sealed class LexicalUnit : Vocabulary, ICompilable {
        public static unsafe LexicalUnit Create(Engine engine) {
            if (engine == null) {
                throw new NullReferenceException("invalid parent engine: null is not allowed");
            }
            return new LexicalUnit(engine, Library.CreateObject(engine.NativeReference, (int)VO_HWR_T.VO_LexicalUnit));
        }

        /// <summary>
        /// Queried from the native side on every read.
        /// </summary>
        public bool Compiled {
            get { return iCompilableInvoker.IsCompiled(this); }
        }

        /// <summary>
        /// A null progress means no progress callback is supplied.
        /// </summary>
        public void Compile() {
            Compile(null);
        }

        public void Compile(Progress progress) {
            iCompilableInvoker.Compile(this, progress);
        }

        public void Decompile() {
            Decompile(null);
        }

        public void Decompile(Progress progress) {
            CheckDisposed();
            throw new InvalidOperationException("cannot decompile a LexicalUnit resource");
        }
        
        private readonly static ICompilableInvoker iCompilableInvoker = new ICompilableInvoker();

        /// <summary>
        /// Both invokers are static here, whereas Lexicon keeps per-instance invokers.
        /// </summary>
        private readonly static ILexicalUnitInvoker iLexicalUnitInvoker = new ILexicalUnitInvoker();

        public void DefineRegex(String name, String regex, float frequency) {
            iLexicalUnitInvoker.DefineRegex(this, name, regex, frequency);
        }

        /// <summary>
        /// Shorthand that uses a frequency of 0.
        /// </summary>
        public void DefineRegex(String name, String regex) {
            DefineRegex(name, regex, 0);
        }

        /// <summary>
        /// ObsoleteAttribute without the error flag, so callers get a compiler warning, not an
        /// error. The replacement takes a single charset for both operators and symbols.
        /// </summary>
        [ObsoleteAttribute("Obsoleted as of 4.2, replaced by DefineRegex(Charset, byte[], byte[], float)")]
        public void DefineRegex(Charset operatorCharset, Charset symbolCharset, byte[] name, byte[] regex, float frequency) {
            iLexicalUnitInvoker.DefineRegex(this, operatorCharset, symbolCharset, name, regex, frequency);
        }

        public void DefineRegex(Charset charset, byte[] name, byte[] regex, float frequency) {
            iLexicalUnitInvoker.DefineRegex(this, charset, name, regex, frequency);
        }

        [ObsoleteAttribute("Obsoleted as of 4.2, replaced by DefineRegex(Charset, byte[], byte[])")]
        public void DefineRegex(Charset operatorCharset, Charset symbolCharset, byte[] name, byte[] regex) {
            DefineRegex(operatorCharset, symbolCharset, name, regex, 0);
        }

        public void DefineRegex(Charset charset, byte[] name, byte[] regex) {
            DefineRegex(charset, name, regex, 0);
        }

        /// <summary>
        /// Sets the main expression rather than a named one. The overloads follow the same pattern
        /// as DefineRegex, with frequency defaulting to 0.
        /// </summary>
        public void DefineMainRegex(String regex, float frequency) {
            iLexicalUnitInvoker.DefineMainRegex(this, regex, frequency);
        }

        public void DefineMainRegex(String regex) {
            DefineMainRegex(regex, 0);
        }

        [ObsoleteAttribute("Obsoleted as of 4.2, replaced by DefineMainRegex(Charset, byte[], float)")]
        public void DefineMainRegex(Charset operatorCharset, Charset symbolCharset, byte[] regex, float frequency) {
            iLexicalUnitInvoker.DefineMainRegex(this, operatorCharset, symbolCharset, regex, frequency);
        }

        public void DefineMainRegex(Charset charset, byte[] regex, float frequency) {
            iLexicalUnitInvoker.DefineMainRegex(this, charset, regex, frequency);
        }

        [ObsoleteAttribute("Obsoleted as of 4.2, replaced by DefineMainRegex(Charset, byte[])")]
        public void DefineMainRegex(Charset operatorCharset, Charset symbolCharset, byte[] regex) {
            DefineMainRegex(operatorCharset, symbolCharset, regex, 0);
        }

        public void DefineMainRegex(Charset charset, byte[] regex) {
            DefineMainRegex(charset, regex, 0);
        }

        /// <summary>
        /// Imports another vocabulary under a name, with a frequency. The shorter overloads pass 0.
        /// </summary>
        public void ImportVocabulary(String name, Vocabulary vocabulary, float frequency) {
            iLexicalUnitInvoker.ImportVocabulary(this, name, vocabulary, frequency);
        }

        public void ImportVocabulary(String name, Vocabulary vocabulary) {
            ImportVocabulary(name, vocabulary, 0);
        }

        /// <summary>
        /// Charset-encoded name variant. vocabulary is forwarded to the invoker unchecked on the
        /// managed side.
        /// </summary>
        public void ImportVocabulary(Charset charset, byte[] name, Vocabulary vocabulary, float frequency) {
            iLexicalUnitInvoker.ImportVocabulary(this, charset, name, vocabulary, frequency);
        }

        public void ImportVocabulary(Charset charset, byte[] name, Vocabulary vocabulary) {
            ImportVocabulary(charset, name, vocabulary, 0);
        }

        public new LexicalUnit Clone() {
            return (LexicalUnit)base.Clone();
        }

        internal unsafe LexicalUnit(Engine engine, void* reference) : base(engine, reference) {
        }
    }

    public sealed partial class Lexicon : Vocabulary, ICompilable {
        /// <summary>
        /// Delegates to the two-argument Create with false.
        /// </summary>
        public static Lexicon Create(Engine engine) {
            return Create(engine, false);
        }

        public bool Compiled {
            get { return iCompilableInvoker.IsCompiled(this); }
        }

        public void Compile() {
            Compile(null);
        }

        public void Compile(Progress progress) {
            iCompilableInvoker.Compile(this, progress);
        }

        public void Decompile() {
            Decompile(null);
        }

        public void Decompile(Progress progress) {
            iCompilableInvoker.Decompile(this, progress);
        }

        /// <summary>
        /// Instance fields, so each Lexicon allocates its own invokers. Field initializers run
        /// before the base constructor, so both are set even during base construction.
        /// </summary>
        private readonly ILexiconInvoker iLexiconInvoker = new ILexiconInvoker();

        private readonly ICompilableInvoker iCompilableInvoker = new ICompilableInvoker();

        /// <summary>
        /// The string overload. The byte overload takes the charset before the word bytes.
        /// </summary>
        public void AddWord(String word) {
            iLexiconInvoker.AddWord(this, word);
        }

        public void AddWord(Charset charset, byte[] word) {
            iLexiconInvoker.AddWord(this, charset, word);
        }

        /// <summary>
        /// Each read returns a new iterator from the invoker over the lexicon's words.
        /// </summary>
        public WordIterator Words {
            get { return iLexiconInvoker.GetWords(this); }
        }

        public new Lexicon Clone() {
            return (Lexicon)base.Clone();
        }

        internal unsafe Lexicon(Engine engine, void* reference) : base(engine, reference) {
        }
    }

    /// <summary>
    /// Serializable exception with the same constructor set as the other exceptions here and no
    /// extra state.
    /// </summary>
    [Serializable]
    public sealed class MissingAlphabetKnowledgeException : Exception {
        public MissingAlphabetKnowledgeException() {
        }

        public MissingAlphabetKnowledgeException(String message) : base(message) {
        }

        public MissingAlphabetKnowledgeException(Exception cause) : base(null, cause) {
        }

        public MissingAlphabetKnowledgeException(String message, Exception cause) : base(message, cause) {
        }

        private MissingAlphabetKnowledgeException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }

    /// <summary>
    /// Same shape again: message and inner exception are the only serialized data.
    /// </summary>
    [Serializable]
    public sealed class MissingSourceException : Exception {
        public MissingSourceException() {
        }

        public MissingSourceException(String message) : base(message) {
        }

        public MissingSourceException(Exception cause) : base(null, cause) {
        }

        public MissingSourceException(String message, Exception cause) : base(message, cause) {
        }

        private MissingSourceException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }

    /// <summary>
    /// Vocabulary subtype with no members beyond the typed Clone. It inherits the Vocabulary
    /// resets.
    /// </summary>
    public sealed class OutOfLexicon : Vocabulary {
        public new OutOfLexicon Clone() {
            return (OutOfLexicon)base.Clone();
        }

        internal unsafe OutOfLexicon(Engine engine, void* reference) : base(engine, reference) {
        }
    }

    /// <summary>
    /// Read-only view of a recognition outcome. It cannot be created from outside and exposes only
    /// a score and the candidate iterator.
    /// </summary>
    public sealed class RecognitionResult : EngineObject {
        private readonly static IRecognitionResultInvoker iRecognitionResultInvoker = new IRecognitionResultInvoker();

        public float ResemblanceScore {
            get { return iRecognitionResultInvoker.GetResemblanceScore(this); }
        }

        /// <summary>
        /// Every access returns the iterator the invoker produces, so do not assume two reads share
        /// position.
        /// </summary>
        public CandidateIterator Candidates {
            get { return iRecognitionResultInvoker.GetCandidates(this); }
        }

        public new RecognitionResult Clone() {
            return (RecognitionResult)base.Clone();
        }

        internal unsafe RecognitionResult(Engine engine, void* reference) : base(engine, reference) {
        }
    }

    /// <summary>
    /// Concrete recognizers derive from this. It adds running, result retrieval and candidate-list
    /// settings on top of HandwritingContext.
    /// </summary>
    public abstract class Recognizer : HandwritingContext, IRunnable, IRecognitionResultProvider {
        /// <summary>
        /// Public consts compiled into callers. The Reset methods below pass null rather than these
        /// values.
        /// </summary>
        public const int DEFAULT_CHARACTER_LIST_SIZE = 2;
        public const int DEFAULT_WORD_LIST_SIZE = 2;
        public const int DEFAULT_TEXT_LIST_SIZE = 2;
        private readonly static IRecognitionResultProviderInvoker iRecognitionResultProviderInvoker = new IRecognitionResultProviderInvoker();

        /// <summary>
        /// Read through the invoker each time, so it reflects the latest Run.
        /// </summary>
        public RecognitionResult Result {
            get { return iRecognitionResultProviderInvoker.GetResult(this); }
        }

        /// <summary>
        /// Three list-size resets plus the recognition-mode reset use size 4. The case-variation
        /// flag uses size 1.
        /// </summary>
        public unsafe void ResetCharacterCandidateListSize() {
            Library.SetProperty(this.Engine.NativeReference, this.NativeReference, (int)VO_RECOGNIZER_PROP.VO_CHAR_CANDIDATE_LIST_SIZE, null, 4);
        }

        public unsafe void ResetWordCandidateListSize() {
            Library.SetProperty(this.Engine.NativeReference, this.NativeReference, (int)VO_RECOGNIZER_PROP.VO_WORD_CANDIDATE_LIST_SIZE, null, 4);
        }

        public unsafe void ResetTextCandidateListSize() {
            Library.SetProperty(this.Engine.NativeReference, this.NativeReference, (int)VO_RECOGNIZER_PROP.VO_TEXT_CANDIDATE_LIST_SIZE, null, 4);
        }

        public unsafe void ResetDiscardCaseVariations() {
            Library.SetProperty(this.Engine.NativeReference, this.NativeReference, (int)VO_RECOGNIZER_PROP.VO_DISCARD_CASE_VARIATIONS, null, 1);
        }

        public unsafe void ResetRecognitionMode() {
            Library.SetProperty(this.Engine.NativeReference, this.NativeReference, (int)VO_RECOGNIZER_PROP.VO_RECOGNITION_MODE, null, 4);
        }

        private readonly static IRunnableInvoker iRunnableInvoker = new IRunnableInvoker();

        /// <summary>
        /// Passes null, so the recognizer runs without a progress callback.
        /// </summary>
        public void Run() {
            Run(null);
        }

        public void Run(Progress progress) {
            iRunnableInvoker.Run(this, progress);
        }

        public new Recognizer Clone() {
            return (Recognizer)base.Clone();
        }

        /// <summary>
        /// Internal, so although the class is abstract and public, only this assembly can create
        /// subclasses that chain to this constructor.
        /// </summary>
        internal unsafe Recognizer(Engine engine, void* reference) : base(engine, reference) {
        }
    }

    /// <summary>
    /// Serializable exception following the same four public constructors plus serialization
    /// constructor pattern.
    /// </summary>
    [Serializable]
    public sealed class RegexInvalidCharacterException : Exception {
        public RegexInvalidCharacterException() {
        }

        public RegexInvalidCharacterException(String message) : base(message) {
        }

        public RegexInvalidCharacterException(Exception cause) : base(null, cause) {
        }

        public RegexInvalidCharacterException(String message, Exception cause) : base(message, cause) {
        }

        private RegexInvalidCharacterException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }

    /// <summary>
    /// Same pattern: carries only message and cause.
    /// </summary>
    [Serializable]
    public sealed class RegexInvalidReferenceException : Exception {
        public RegexInvalidReferenceException() {
        }

        public RegexInvalidReferenceException(String message) : base(message) {
        }

        public RegexInvalidReferenceException(Exception cause) : base(null, cause) {
        }

        public RegexInvalidReferenceException(String message, Exception cause) : base(message, cause) {
        }

        private RegexInvalidReferenceException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }

    /// <summary>
    /// Same pattern. A null message in the cause-only constructor yields the default Exception
    /// text.
    /// </summary>
    [Serializable]
    public sealed class RegexSubExpImbalanceException : Exception {
        public RegexSubExpImbalanceException() {
        }

        public RegexSubExpImbalanceException(String message) : base(message) {
        }

        public RegexSubExpImbalanceException(Exception cause) : base(null, cause) {
        }

        public RegexSubExpImbalanceException(String message, Exception cause) : base(message, cause) {
        }

        private RegexSubExpImbalanceException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }

    /// <summary>
    /// Same pattern with no added fields.
    /// </summary>
    [Serializable]
    public sealed class RegexTrailingEscapeException : Exception {
        public RegexTrailingEscapeException() {
        }

        public RegexTrailingEscapeException(String message) : base(message) {
        }

        public RegexTrailingEscapeException(Exception cause) : base(null, cause) {
        }

        public RegexTrailingEscapeException(String message, Exception cause) : base(message, cause) {
        }

        private RegexTrailingEscapeException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }

    /// <summary>
    /// Same pattern. The private constructor must stay for deserialization.
    /// </summary>
    [Serializable]
    public sealed class RegexUnescapedOperatorException : Exception {
        public RegexUnescapedOperatorException() {
        }

        public RegexUnescapedOperatorException(String message) : base(message) {
        }

        public RegexUnescapedOperatorException(Exception cause) : base(null, cause) {
        }

        public RegexUnescapedOperatorException(String message, Exception cause) : base(message, cause) {
        }

        private RegexUnescapedOperatorException(SerializationInfo info, StreamingContext context) : base(info, context) {
        }
    }
}
