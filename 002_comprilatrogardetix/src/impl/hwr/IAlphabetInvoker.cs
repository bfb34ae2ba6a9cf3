/*
 * Marshals alphabet queries to the native library. Each call fills a sequential parameter block
 * with the engine and target pointers, looks up the VO_IAlphabet interface and invokes one of its
 * functions by slot number. A failure value is handed to Library.GetError.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.hwr {
public sealed class IAlphabetInvoker {
    /// <summary>
    /// Slot numbers of the functions inside the native VO_IAlphabet interface; they must match the
    /// native function order.
    /// </summary>
    private const int GET_SYMBOL_COUNT = 0;
    private const int GET_SYMBOL_AT = 1;

    /// <summary>
    /// Sequential layout keeps the fields in native order, and sizeof of the struct is passed along
    /// with its address.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct GetSymbolCountParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct GetSymbolAtParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
        internal uint index;
        internal unsafe void* charset;
        internal unsafe com.prilatro.gardetix.impl.engine.voString* str;
    }

    public unsafe uint GetSymbolCount(EngineObject target) {
        void* engine = target.Engine.NativeReference;
        GetSymbolCountParameters p;
        p.engine = engine;
        p.target = target.NativeReference;
        int count = Library.InvokeIntInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_HWR_I.VO_IAlphabet), GET_SYMBOL_COUNT, &p, (uint)sizeof(GetSymbolCountParameters));
        // A count of -1 is the failure signal and goes to GetError before the cast to uint.
        if (count == -1) Library.GetError(engine);
        return (uint)count;
    }

    public string GetSymbolAt(EngineObject target, uint index) {
        // Requests the symbol with a null charset and decodes the returned bytes as UTF-8.
        return System.Text.Encoding.UTF8.GetString(GetSymbolAt(target, index, null));
    }

    public unsafe byte[] GetSymbolAt(EngineObject target, uint index, Charset charset) {
        void* engine = target.Engine.NativeReference;
        void* iface = Library.GetInterface(engine, (int)VO_HWR_I.VO_IAlphabet);
        voString str = new voString();
        GetSymbolAtParameters p;
        p.engine = engine;
        p.target = target.NativeReference;
        p.index = index;
        p.charset = charset == null ? null : charset.NativeReference;
        // str is passed both inside the parameter block and directly to
        // InvokeStringInterfaceFunction, whose byte array is returned.
        p.str = &str;
        return Library.InvokeStringInterfaceFunction(engine, iface, GET_SYMBOL_AT, &p, (uint)sizeof(GetSymbolAtParameters), &str);
    }
}

}
