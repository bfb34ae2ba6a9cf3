using System;
using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.hwr {

/// <summary>
/// An EngineObject that provides a Resource (for example a Resource resulting from a training process).
/// </summary>
public interface ITrainingResultProvider : com.prilatro.gardetix.engine.IEngineObject, global::System.IDisposable {
    /* Attributes */

    /// <summary>
    /// The training process result.
    /// </summary>
    Resource Result {
        get;
    }
}
}
