using System.Runtime.InteropServices;
using com.prilatro.gardetix;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.hwr {
public sealed class ILexicalUnitInvoker {
    private const int DEFINE_REGEX = 0;
    private const int DEFINE_MAIN_REGEX = 1;
    private const int IMPORT_VOCABULARY = 2;

    [StructLayout(LayoutKind.Sequential)]
    private struct DefineRegexParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
        internal unsafe void* operatorCharset;
        internal unsafe void* symbolCharset;
        internal unsafe com.prilatro.gardetix.impl.engine.voString* name;
        internal unsafe com.prilatro.gardetix.impl.engine.voString* regex;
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
}

}
