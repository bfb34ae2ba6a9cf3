using System;

namespace com.prilatro.gardetix.engine
{
    /// <summary>
    /// <para>The main root interface for any interactive engine object that helps
    ///   building to a pipeline.</para>
    /// </summary>
    public unsafe interface IEngineObject : IDisposable
    {
        /// <summary> Gets the native reference. </summary>
        void* NativeReference { get; }

        /// <summary>
        /// Gets the engine.
        /// </summary>
        Engine Engine { get; }
    }
}
