using System.Runtime.InteropServices;
using com.prilatro.gardetix;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.hwr {
public sealed class ICandidateIteratorInvoker : com.prilatro.gardetix.impl.engine.IIteratorInvoker {
    private const int GET_LABEL = 2;
    private const int GET_NORMALIZED_RECOGNITION_SCORE = 3;
    private const int GET_SEGMENTS = 4;

    [StructLayout(LayoutKind.Sequential)]
    private struct GetLabelParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
        internal unsafe void* charset;
        internal unsafe com.prilatro.gardetix.impl.engine.voString* label;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct GetNormalizedRecognitionScoreSegmentsParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
    }
}

}
