using System;
using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr {

/// <summary>
/// Use this type of recognizer to recognize free-form text and object content.
/// </summary>
public sealed class UnstructuredInputRecognizer : Recognizer {
	/* Statics */

    /// <summary>
    /// Create an UnstructuredInputRecognizer.
    /// </summary>
    /// <param name="engine">The associated <see cref="Engine"/></param>
    /// <returns>The freshly created UnstructuredInputRecognizer</returns>
    public static unsafe UnstructuredInputRecognizer Create(com.prilatro.gardetix.engine.Engine engine) {
        if (engine == null) {
            throw new global::System.NullReferenceException("invalid parent engine: null is not allowed");
        }
        return new UnstructuredInputRecognizer(engine, com.prilatro.gardetix.impl.engine.Library.CreateObject(engine.NativeReference, (int)com.prilatro.gardetix.impl.hwr.VO_HWR_T.VO_UnstructuredInputRecognizer));
    }

    /* Methods */

    /// <summary>
    /// Set the UnstructuredInputRecognizer "disableMultipleLines" option.
    /// </summary>
    public unsafe void ResetDisableMultipleLines() {
        com.prilatro.gardetix.impl.engine.Library.SetProperty(Engine.NativeReference, this.NativeReference, (int)com.prilatro.gardetix.impl.hwr.VO_UNSTRUCTUREDINPUTRECOGNIZER_PROP.VO_DISABLE_MULTIPLE_LINES, null, 1u);
    }

    /// <summary>
    /// {@inheritDoc}
    /// The unstructured input recognizer supports asynchronous recognitions.
    /// </summary>
    public UnstructuredInputRecognizer Clone() {
		return (UnstructuredInputRecognizer)base.Clone();
	}
    
    /* Constructors */

    internal unsafe UnstructuredInputRecognizer(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference) {
    }
}

}
