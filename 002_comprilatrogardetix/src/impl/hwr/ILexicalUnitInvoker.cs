/*
 * Defines regular expressions and imports vocabularies into a lexical unit through the native
 * VO_ILexicalUnit interface. The string overloads encode to UTF-8 with null charsets, the
 * single-charset overloads reuse one charset for operators and symbols, and each path ends in a
 * pointer-based overload that pins the byte arrays, wraps them as voString views and invokes the
 * native function by slot. A false return is passed to GetError.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.hwr {
public sealed class ILexicalUnitInvoker {
    /// <summary>
    /// Slot numbers within the native VO_ILexicalUnit interface; each constant selects one native
    /// function and must follow its order.
    /// </summary>
    private const int DEFINE_REGEX = 0;
    private const int DEFINE_MAIN_REGEX = 1;
    private const int IMPORT_VOCABULARY = 2;

    /// <summary>
    /// Field order must match the native parameter block; operator and symbol charsets are separate
    /// fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct DefineRegexParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
        internal unsafe void* operatorCharset;
        internal unsafe void* symbolCharset;
        internal unsafe com.prilatro.gardetix.impl.engine.voString* name;
        internal unsafe com.prilatro.gardetix.impl.engine.voString* regex;
        /// <summary>
        /// Passed through unchanged; this code does no range check on frequency.
        /// </summary>
        internal float frequency;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct DefineMainRegexParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
        internal unsafe void* operatorCharset;
        internal unsafe void* symbolCharset;
        internal unsafe com.prilatro.gardetix.impl.engine.voString* regex;
        internal float frequency;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct ImportVocabularyParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
        internal unsafe void* charset;
        internal unsafe com.prilatro.gardetix.impl.engine.voString* name;
        internal unsafe void* vocabulary;
        internal float frequency;
    }

    public void DefineRegex(EngineObject target, string name, string regex, float frequency) {
        // Example: name "digits" and regex "[0-9]+" each encode to 6 UTF-8 bytes, and both
        // charsets go out as null.
        DefineRegex(target, null, null, System.Text.Encoding.UTF8.GetBytes(name), System.Text.Encoding.UTF8.GetBytes(regex), frequency);
    }

    public void DefineRegex(EngineObject target, Charset charset, byte[] name, byte[] regex, float frequency) {
        // The one charset is passed as both the operator charset and the symbol charset.
        DefineRegex(target, charset, charset, name, regex, frequency);
    }

    public unsafe void DefineRegex(EngineObject target, Charset operatorCharset, Charset symbolCharset, byte[] name, byte[] regex, float frequency) {
        void* engine = target.Engine.NativeReference;
        void* iface = Library.GetInterface(engine, (int)VO_HWR_I.VO_ILexicalUnit);
        // Both arrays are pinned together so the two voString views stay valid for the whole
        // native call; a null array makes the later Length read throw NullReferenceException.
        fixed (byte* n = name, r = regex) {
            voString nameString, regexString;
            nameString.bytes = n;
            nameString.byteCount = name.Length;
            regexString.bytes = r;
            regexString.byteCount = regex.Length;
            DefineRegexParameters p;
            p.engine = engine;
            p.target = target.NativeReference;
            p.operatorCharset = operatorCharset == null ? null : operatorCharset.NativeReference;
            p.symbolCharset = symbolCharset == null ? null : symbolCharset.NativeReference;
            p.name = &nameString;
            p.regex = &regexString;
            p.frequency = frequency;
            // The native function returns false on failure, which is handed to GetError.
            if (!Library.InvokeBooleanInterfaceFunction(engine, iface, DEFINE_REGEX, &p, (uint)sizeof(DefineRegexParameters))) Library.GetError(engine);
        }
    }

    public void DefineMainRegex(EngineObject target, string regex, float frequency) {
        DefineMainRegex(target, null, null, System.Text.Encoding.UTF8.GetBytes(regex), frequency);
    }

    public void DefineMainRegex(EngineObject target, Charset charset, byte[] regex, float frequency) {
        DefineMainRegex(target, charset, charset, regex, frequency);
    }

    /// <summary>
    /// Same flow as DefineRegex without the name: one pinned regex buffer and its two charsets.
    /// </summary>
    public unsafe void DefineMainRegex(EngineObject target, Charset operatorCharset, Charset symbolCharset, byte[] regex, float frequency) {
        void* engine = target.Engine.NativeReference;
        void* iface = Library.GetInterface(engine, (int)VO_HWR_I.VO_ILexicalUnit);
        fixed (byte* r = regex) {
            voString regexString;
            regexString.bytes = r;
            regexString.byteCount = regex.Length;
            DefineMainRegexParameters p;
            p.engine = engine;
            p.target = target.NativeReference;
            p.operatorCharset = operatorCharset == null ? null : operatorCharset.NativeReference;
            p.symbolCharset = symbolCharset == null ? null : symbolCharset.NativeReference;
            p.regex = &regexString;
            p.frequency = frequency;
            if (!Library.InvokeBooleanInterfaceFunction(engine, iface, DEFINE_MAIN_REGEX, &p, (uint)sizeof(DefineMainRegexParameters))) Library.GetError(engine);
        }
    }

    /// <summary>
    /// The name is UTF-8 encoded and sent with a null charset; the vocabulary is passed by its
    /// native reference.
    /// </summary>
    public void ImportVocabulary(EngineObject target, string name, EngineObject vocabulary, float frequency) {
        ImportVocabulary(target, null, System.Text.Encoding.UTF8.GetBytes(name), vocabulary, frequency);
    }

    public unsafe void ImportVocabulary(EngineObject target, Charset charset, byte[] name, EngineObject vocabulary, float frequency) {
        void* engine = target.Engine.NativeReference;
        void* iface = Library.GetInterface(engine, (int)VO_HWR_I.VO_ILexicalUnit);
        fixed (byte* n = name) {
            voString nameString;
            nameString.bytes = n;
            nameString.byteCount = name.Length;
            ImportVocabularyParameters p;
            p.engine = engine;
            p.target = target.NativeReference;
            p.charset = charset == null ? null : charset.NativeReference;
            p.name = &nameString;
            // vocabulary must be non-null, or reading NativeReference throws
            // NullReferenceException.
            p.vocabulary = vocabulary.NativeReference;
            p.frequency = frequency;
            if (!Library.InvokeBooleanInterfaceFunction(engine, iface, IMPORT_VOCABULARY, &p, (uint)sizeof(ImportVocabularyParameters))) Library.GetError(engine);
        }
    }
}

}
