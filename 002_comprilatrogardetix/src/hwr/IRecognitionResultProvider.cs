using System;
using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;

namespace com.prilatro.gardetix.hwr {

/// <summary>
/// An EngineObject that provides a recognition result.
/// </summary>
public interface IRecognitionResultProvider : com.prilatro.gardetix.engine.IEngineObject, global::System.IDisposable {
	/* Attributes */

	/// <summary>
	///  The last recognition result got by the recognizer, or null if it does not exist.
	/// </summary>
	RecognitionResult Result {
	    get;
	}
}
}
