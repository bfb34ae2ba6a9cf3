/*
 * Fetches a trainer's result through the native VO_ITrainingResultProvider interface and wraps it
 * as a Resource.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.impl.hwr {
public sealed class ITrainingResultProviderInvoker {
    private const int GET_RESULT = 0;

    [StructLayout(LayoutKind.Sequential)]
    private struct GetResultParameters {
        internal unsafe void* engine;
        internal unsafe void* target;
    }

    public unsafe Resource GetResult(EngineObject target) {
        Engine owner = target.Engine;
        void* engine = owner.NativeReference;
        GetResultParameters p;
        p.engine = engine;
        p.target = target.NativeReference;
        void* result = (void*)Library.InvokeLongInterfaceFunction(engine, Library.GetInterface(engine, (int)VO_HWR_I.VO_ITrainingResultProvider), GET_RESULT, &p, (uint)sizeof(GetResultParameters));
        // A null result pointer is passed to GetError.
        if (result == null) Library.GetError(engine);
        // The cast to Resource requires the native type to be registered to Resource or a class
        // derived from it.
        return (Resource)EngineObjectFactory.Create(owner, Library.GetType(engine, result), result);
    }
}

}
