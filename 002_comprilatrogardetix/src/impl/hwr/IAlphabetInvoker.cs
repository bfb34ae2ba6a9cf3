using System.Runtime.InteropServices;
using com.prilatro.gardetix;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.hwr {
public sealed class IAlphabetInvoker {
    private const int GET_SYMBOL_COUNT = 0;
    private const int GET_SYMBOL_AT = 1;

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
}

}
