/*
 * Records a labeled training sample on a trainer through the native VO_ITrainer interface, sending
 * the label as a pinned byte buffer with an optional charset.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.hwr {
public sealed class ITrainerInvoker {
    private const int RECORD_SAMPLE = 0;

    [StructLayout(LayoutKind.Sequential)]
    private struct RecordSampleParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
        internal unsafe void* charset;
        internal unsafe com.prilatro.gardetix.impl.engine.voString* label;
    }

    public void RecordSample(EngineObject target, string label) {
        // Encodes the label as UTF-8 and passes a null charset.
        RecordSample(target, null, System.Text.Encoding.UTF8.GetBytes(label));
    }

    public unsafe void RecordSample(EngineObject target, Charset charset, byte[] label) {
        void* engine = target.Engine.NativeReference;
        void* iface = Library.GetInterface(engine, (int)VO_HWR_I.VO_ITrainer);
        // The label is pinned for the native call, and s.byteCount is its byte length; a false
        // return goes to GetError.
        fixed (byte* b = label) {
            voString s;
            s.bytes = b;
            s.byteCount = label.Length;
            RecordSampleParameters p;
            p.engine = engine;
            p.target = target.NativeReference;
            p.charset = charset == null ? null : charset.NativeReference;
            p.label = &s;
            if (!Library.InvokeBooleanInterfaceFunction(engine, iface, RECORD_SAMPLE, &p, (uint)sizeof(RecordSampleParameters))) Library.GetError(engine);
        }
    }
}

}
