using System;
using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr {

/// <summary>
/// The base of all trainers. It provides a common set of methods to record training data and process it.
/// </summary>
public abstract class Trainer : HandwritingContext, com.prilatro.gardetix.engine.IRunnable, com.prilatro.gardetix.engine.IEngineObject, global::System.IDisposable {
    /// <summary>
    /// The invoker of each runnable from the engine object API.
    /// </summary>
    private static readonly com.prilatro.gardetix.impl.engine.IRunnableInvoker iRunnableInvoker = new com.prilatro.gardetix.impl.engine.IRunnableInvoker(); // final

    /// <summary>
    /// The invoker of this trainer from the engine object API.
    /// </summary>
    private static readonly com.prilatro.gardetix.impl.hwr.ITrainerInvoker iTrainerInvoker = new com.prilatro.gardetix.impl.hwr.ITrainerInvoker(); // final

    /// <summary>
    /// The invoker of the result provider from the engine object API.
    /// </summary>
    private static readonly com.prilatro.gardetix.impl.hwr.ITrainingResultProviderInvoker iTrainingResultProviderInvoker = new com.prilatro.gardetix.impl.hwr.ITrainingResultProviderInvoker(); // final

    /// <summary>
    /// The training process result.
    /// </summary>
    public Resource Result {
	    get {
	        return iTrainingResultProviderInvoker.GetResult(this);
	    }
	}

    /* Methods */

    /// <summary>
    /// Concrete implementation of IRunnable.
    /// </summary>
    public void Run() {
        Run(null);
    }
    
    /// <summary>
    /// Concrete implementation of IRunnable.
    /// </summary>
    public void Run(com.prilatro.gardetix.engine.Progress progress) {
        iRunnableInvoker.Run(this, progress);
    }

    /// <summary>
    /// Record a sample into the training set.<br></br>
    /// It will use the samples added since the last call to <em>run()</em>.<br></br>
    /// The strokes must appear in their order of creation and be all directed in the same way (from left to right or vice versa).
    /// <em>recordSample()</em> should be called on the trainer for
    /// each sample a user has input.
    /// </summary>
    /// <param name="label">A string containing a representation of the sample.</param>
    public void RecordSample(string label) {
        iTrainerInvoker.RecordSample(this, label);
    }

    /// <summary>
    /// Record a sample into the training set.<br></br>
    /// It will use the samples added since the last call to <em>run()</em>.<br></br>
    /// The strokes must appear in their order of creation and be all directed in the same way (from left to right or vice versa).
    /// <em>recordSample()</em> should be called on the trainer for
    /// each sample a user has input.
    /// </summary>
    /// <param name="charset">The charset of the label.</param>
    /// <param name="label">An array of bytes containing a representation of the sample.</param>
    public void RecordSample(com.prilatro.gardetix.engine.Charset charset, byte[] label) {
        iTrainerInvoker.RecordSample(this, charset, label);
    }

    /// <summary>
    /// {@inheritDoc}
    /// </summary>
    public Trainer Clone() {
        return (Trainer)base.Clone();
    }

    /* Constructors */

    internal unsafe Trainer(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference) {
    }
}

}
