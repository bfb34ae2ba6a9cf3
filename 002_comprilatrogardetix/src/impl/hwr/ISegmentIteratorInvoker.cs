/*
 * Reads a segment's input range, selected candidate index, resemblance score and candidate
 * iterator through the native VO_ISegmentIterator interface. The input range uses two native
 * calls: one to learn the element count, then one to fill a managed array. SegmentIterator copies
 * those raw elements into its own InputRange types.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.hwr {
public sealed class ISegmentIteratorInvoker : com.prilatro.gardetix.impl.engine.IIteratorInvoker {
    /// <summary>
    /// Slots start at 2, since this class uses no slot 0 or 1, and must follow the native function
    /// order.
    /// </summary>
    private const int GET_INPUT_RANGE = 2;
    private const int GET_SELECTED_CANDIDATE_INDEX = 3;
    private const int GET_RESEMBLANCE_SCORE = 4;
    private const int GET_CANDIDATES = 5;

    [StructLayout(LayoutKind.Sequential)]
    private struct GetInputRangeParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
        internal unsafe voInputRange* range;
    }

    [StructLayout(LayoutKind.Sequential)]
    private struct GetParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
    }

    /// <summary>
    /// Two-pass read: the first call fills only range.count, and the second writes that many
    /// elements into a pinned array.
    /// </summary>
    public unsafe voInputRangeElement[] GetInputRange(EngineObject target) {
        void* engine = target.Engine.NativeReference;
        void* iface = Library.GetInterface(engine, (int)VO_HWR_I.VO_ISegmentIterator);
        // new zero-initializes the range, so elements is null on the first call.
        voInputRange range = new voInputRange();
        GetInputRangeParameters p;
        p.engine = engine;
        p.target = target.NativeReference;
        // p.range keeps pointing at the same local, so setting range.elements later is seen by the
        // second call.
        p.range = &range;
        if (!Library.InvokeBooleanInterfaceFunction(engine, iface, GET_INPUT_RANGE, &p, (uint)sizeof(GetInputRangeParameters))) Library.GetError(engine);
        // Example: a count of 3 allocates three elements for the second call to fill; a count of 0
        // gives an empty array.
        voInputRangeElement[] elements = new voInputRangeElement[range.count];
        // Pinning fixes the array's address during the native write; for an empty array the
        // language yields a null pointer.
        fixed (voInputRangeElement* e = elements) {
            range.elements = e;
            if (!Library.InvokeBooleanInterfaceFunction(engine, iface, GET_INPUT_RANGE, &p, (uint)sizeof(GetInputRangeParameters))) Library.GetError(engine);
        }
        return elements;
    }

    public unsafe uint GetSelectedCandidateIndex(EngineObject target) {
        void* engine = target.Engine.NativeReference;
        GetParameters p;
        p.engine = engine;
        p.target = target.NativeReference;
        int index = Library.InvokeIntInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_HWR_I.VO_ISegmentIterator), GET_SELECTED_CANDIDATE_INDEX, &p, (uint)sizeof(GetParameters));
        // -1 is the failure signal and is passed to GetError before the cast to uint.
        if (index == -1) Library.GetError(engine);
        return (uint)index;
    }

    public unsafe float GetResemblanceScore(EngineObject target) {
        void* engine = target.Engine.NativeReference;
        GetParameters p;
        p.engine = engine;
        p.target = target.NativeReference;
        float score = Library.InvokeFloatInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_HWR_I.VO_ISegmentIterator), GET_RESEMBLANCE_SCORE, &p, (uint)sizeof(GetParameters));
        // A negative score is the failure signal.
        if (score < 0) Library.GetError(engine);
        return score;
    }

    public unsafe CandidateIterator GetCandidates(EngineObject target) {
        Engine owner = target.Engine;
        void* engine = owner.NativeReference;
        GetParameters p;
        p.engine = engine;
        p.target = target.NativeReference;
        void* candidates = (void*)Library.InvokeLongInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_HWR_I.VO_ISegmentIterator), GET_CANDIDATES, &p, (uint)sizeof(GetParameters));
        // A null pointer marks failure; the result is wrapped by its native type and cast to
        // CandidateIterator.
        if (candidates == null) Library.GetError(engine);
        return (CandidateIterator)EngineObjectFactory.Create(owner, Library.GetType(engine, candidates), candidates);
    }
}

}
