using System;
using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr {

/// <summary>
/// Use this type of recognizer to recognize structured characters such as mathematical symbols or digits
/// and digital words.
/// </summary>
public sealed class StructuredInputRecognizer : Recognizer {
	/* Statics */

    /// <summary>
    /// Create a StructuredInputRecognizer.
    /// </summary>
    /// <param name="engine">The associated <see cref="Engine"/></param>
    /// <returns>The freshly created StructuredInputRecognizer.</returns>
    public static unsafe StructuredInputRecognizer Create(com.prilatro.gardetix.engine.Engine engine) {
        if (engine == null) {
            throw new global::System.NullReferenceException("invalid parent engine: null is not allowed");
        }
        return new StructuredInputRecognizer(engine, com.prilatro.gardetix.impl.engine.Library.CreateObject(engine.NativeReference, (int)com.prilatro.gardetix.impl.hwr.VO_HWR_T.VO_StructuredInputRecognizer));
    }
    /* Methods */

    /// <summary>
    /// {@inheritDoc}.
    /// The structured input recognizer does not support asynchronous recognitions.
    /// </summary>
    public StructuredInputRecognizer Clone() {
		return (StructuredInputRecognizer)base.Clone();
	}
    
    /* Constructors */

    internal unsafe StructuredInputRecognizer(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference) {
    }
}

}
