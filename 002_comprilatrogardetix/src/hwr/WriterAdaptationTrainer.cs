using System;
using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.hwr {

/// <summary>
/// A trainer implementation that adapts recognition to the user's handwriting style.
/// 
/// Recorded samples can be anything expressible as text, e.g. letters, words, sentences, etc.
/// </summary>
public sealed class WriterAdaptationTrainer : Trainer {
	/* Statics */

    /// <summary>
    /// Create a writer adaptation trainer.
    /// </summary>
    /// <param name="engine">The parent engine</param>
    /// <returns>The requested writer adaptation trainer</returns>
    public static unsafe WriterAdaptationTrainer Create(com.prilatro.gardetix.engine.Engine engine) {
        if (engine == null) {
            throw new global::System.NullReferenceException("invalid parent engine: null is not allowed");
        }
        return new WriterAdaptationTrainer(engine, com.prilatro.gardetix.impl.engine.Library.CreateObject(engine.NativeReference, (int)com.prilatro.gardetix.impl.hwr.VO_HWR_T.VO_WriterAdaptationTrainer));
    }

    /* Methods */

    /// <summary>
    /// {@inheritDoc}
    /// </summary>
    public WriterAdaptationTrainer Clone() {
		return (WriterAdaptationTrainer)base.Clone();
	}

    /* Constructors */

    internal unsafe WriterAdaptationTrainer(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference) {
    }
}

}
