/*
 * Adds words to a lexicon and returns a WordIterator over its words, through the native
 * VO_ILexicon interface. Words are sent as pinned byte buffers with an optional charset.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.hwr {
public sealed class ILexiconInvoker {
    private const int ADD_WORD = 0;
    private const int GET_WORDS = 1;

    [StructLayout(LayoutKind.Sequential)]
    private struct AddWordParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
        internal unsafe void* charset;
        internal unsafe com.prilatro.gardetix.impl.engine.voString* str;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct GetWordsParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
    }

    public void AddWord(EngineObject target, string word) {
        // Encodes the word as UTF-8 and sends a null charset.
        AddWord(target, null, System.Text.Encoding.UTF8.GetBytes(word));
    }

    public unsafe void AddWord(EngineObject target, Charset charset, byte[] word) {
        void* engine = target.Engine.NativeReference;
        void* iface = Library.GetInterface(engine, (int)VO_HWR_I.VO_ILexicon);
        // The word array is pinned for the native call; s.byteCount takes its length, so "abc"
        // gives 3.
        fixed (byte* b = word) {
            voString s;
            s.bytes = b;
            s.byteCount = word.Length;
            AddWordParameters p;
            p.engine = engine;
            p.target = target.NativeReference;
            p.charset = charset == null ? null : charset.NativeReference;
            p.str = &s;
            if (!Library.InvokeBooleanInterfaceFunction(engine, iface, ADD_WORD, &p, (uint)sizeof(AddWordParameters))) Library.GetError(engine);
        }
    }

    public unsafe WordIterator GetWords(EngineObject target) {
        Engine owner = target.Engine;
        void* engine = owner.NativeReference;
        GetWordsParameters p;
        p.engine = engine;
        p.target = target.NativeReference;
        // A null iterator pointer marks failure and is handed to GetError.
        void* words = (void*)Library.InvokeLongInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_HWR_I.VO_ILexicon), GET_WORDS, &p, (uint)sizeof(GetWordsParameters));
        if (words == null) Library.GetError(engine);
        // The wrapper is created for the native type code and cast to WordIterator, which
        // ServiceInitializer registers for VO_WordIterator.
        return (WordIterator)EngineObjectFactory.Create(owner, Library.GetType(engine, words), words);
    }
}

}
