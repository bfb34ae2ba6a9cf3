/*
 * Reads the word at a word iterator's current position through the native VO_IWordIterator
 * interface, as bytes in a given charset or as a UTF-8 string.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.hwr {
public sealed class IWordIteratorInvoker : com.prilatro.gardetix.impl.engine.IIteratorInvoker {
    /// <summary>
    /// Slot 2; this class uses no slot 0 or 1.
    /// </summary>
    private const int GET = 2;

    [StructLayout(LayoutKind.Sequential)]
    private struct GetParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
        internal unsafe void* charset;
        internal unsafe com.prilatro.gardetix.impl.engine.voString* str;
    }

    public string Get(EngineObject target) {
        // Requests the word with a null charset and decodes the returned bytes as UTF-8.
        return System.Text.Encoding.UTF8.GetString(Get(target, null));
    }

    public unsafe byte[] Get(EngineObject target, Charset charset) {
        void* engine = target.Engine.NativeReference;
        void* iface = Library.GetInterface(engine, (int)VO_HWR_I.VO_IWordIterator);
        voString str = new voString();
        GetParameters p;
        p.engine = engine;
        p.target = target.NativeReference;
        p.charset = charset == null ? null : charset.NativeReference;
        p.str = &str;
        return Library.InvokeStringInterfaceFunction(engine, iface, GET, &p, (uint)sizeof(GetParameters), &str);
    }
}

}
