using System.Runtime.InteropServices;
using com.prilatro.gardetix;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.hwr {
public sealed class IRecognitionResultProviderInvoker {
    private const int GET_RESULT = 0;

    [StructLayout(LayoutKind.Sequential)]
    private struct GetResultParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
    }
}

}
