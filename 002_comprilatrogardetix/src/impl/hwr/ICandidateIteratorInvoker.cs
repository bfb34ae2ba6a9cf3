/*
 * Marshals candidate-iterator queries to the native VO_ICandidateIterator interface: the label as
 * bytes or a UTF-8 string, the normalized score, and a SegmentIterator over the candidate's
 * segments. Each call builds a sequential parameter block and picks the native function by slot
 * number.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.hwr {
public sealed class ICandidateIteratorInvoker : com.prilatro.gardetix.impl.engine.IIteratorInvoker {
    /// <summary>
    /// Slots start at 2; this class uses no slot 0 or 1, so these numbers must follow the native
    /// interface order.
    /// </summary>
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

    /// <summary>
    /// One block of engine and target pointers serves both the score call and the segments call,
    /// since neither needs more.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct GetNormalizedRecognitionScoreSegmentsParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
    }

    public string GetLabel(EngineObject target) {
        // A null charset is sent and the returned bytes are decoded as UTF-8.
        return System.Text.Encoding.UTF8.GetString(GetLabel(target, null));
    }

    public unsafe byte[] GetLabel(EngineObject target, Charset charset) {
        void* engine = target.Engine.NativeReference;
        void* iface = Library.GetInterface(engine, (int)VO_HWR_I.VO_ICandidateIterator);
        voString label = new voString();
        GetLabelParameters p;
        p.engine = engine;
        p.target = target.NativeReference;
        p.charset = charset == null ? null : charset.NativeReference;
        p.label = &label;
        return Library.InvokeStringInterfaceFunction(engine, iface, GET_LABEL, &p, (uint)sizeof(GetLabelParameters), &label);
    }

    public unsafe float GetNormalizedRecognitionScore(EngineObject target) {
        void* engine = target.Engine.NativeReference;
        GetNormalizedRecognitionScoreSegmentsParameters p;
        p.engine = engine;
        p.target = target.NativeReference;
        float score = Library.InvokeFloatInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_HWR_I.VO_ICandidateIterator), GET_NORMALIZED_RECOGNITION_SCORE, &p, (uint)sizeof(GetNormalizedRecognitionScoreSegmentsParameters));
        // A negative score is the failure signal; it is passed to GetError and then returned as
        // is.
        if (score < 0) Library.GetError(engine);
        return score;
    }

    public unsafe SegmentIterator GetSegments(EngineObject target) {
        Engine owner = target.Engine;
        void* engine = owner.NativeReference;
        GetNormalizedRecognitionScoreSegmentsParameters p;
        p.engine = engine;
        p.target = target.NativeReference;
        // The native call returns the new object's address as a long, cast back to a pointer; null
        // marks failure.
        void* segments = (void*)Library.InvokeLongInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_HWR_I.VO_ICandidateIterator), GET_SEGMENTS, &p, (uint)sizeof(GetNormalizedRecognitionScoreSegmentsParameters));
        if (segments == null) Library.GetError(engine);
        // The wrapper class comes from the native type code; the cast requires that code to be
        // registered to SegmentIterator.
        return (SegmentIterator)EngineObjectFactory.Create(owner, Library.GetType(engine, segments), segments);
    }
}

}
