/*
 * Reads the resemblance score and the candidate list of a recognition result through the native
 * VO_IRecognitionResult interface, using one parameter block of engine and target pointers.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.hwr {
public sealed class IRecognitionResultInvoker {
    private const int GET_RESEMBLANCE_SCORE = 0;
    private const int GET_CANDIDATES = 1;

    /// <summary>
    /// Both calls share this block since each needs only the engine and target pointers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct GetParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
    }

    public unsafe float GetResemblanceScore(EngineObject target) {
        void* engine = target.Engine.NativeReference;
        GetParameters p;
        p.engine = engine;
        p.target = target.NativeReference;
        float score = Library.InvokeFloatInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_HWR_I.VO_IRecognitionResult), GET_RESEMBLANCE_SCORE, &p, (uint)sizeof(GetParameters));
        // A negative score is the failure signal and is passed to GetError.
        if (score < 0) Library.GetError(engine);
        return score;
    }

    public unsafe CandidateIterator GetCandidates(EngineObject target) {
        Engine owner = target.Engine;
        void* engine = owner.NativeReference;
        GetParameters p;
        p.engine = engine;
        p.target = target.NativeReference;
        void* candidates = (void*)Library.InvokeLongInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_HWR_I.VO_IRecognitionResult), GET_CANDIDATES, &p, (uint)sizeof(GetParameters));
        if (candidates == null) Library.GetError(engine);
        // The native pointer is wrapped by its type code and cast to CandidateIterator.
        return (CandidateIterator)EngineObjectFactory.Create(owner, Library.GetType(engine, candidates), candidates);
    }
}

}
