using System.Runtime.InteropServices;
using com.prilatro.gardetix;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.hwr {
public sealed class IWordIteratorInvoker : com.prilatro.gardetix.impl.engine.IIteratorInvoker {
    private const int GET = 2;

    [StructLayout(LayoutKind.Sequential)]
    private struct GetParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
        internal unsafe void* charset;
        internal unsafe com.prilatro.gardetix.impl.engine.voString* str;
    }
}

}
