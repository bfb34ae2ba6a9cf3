/*
 * Base for all input wrappers. It adds only Clear, which forwards this object and the keepMemory
 * flag to a shared static invoker, and a typed Clone.
 */
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    public abstract class Input : com.prilatro.gardetix.engine.EngineObject, com.prilatro.gardetix.engine.IInput
    {
        private static readonly com.prilatro.gardetix.impl.engine.IInputInvoker iInputInvoker = new com.prilatro.gardetix.impl.engine.IInputInvoker();

        public void Clear(bool keepMemory)
        {
            iInputInvoker.Clear(this, keepMemory);
        }

        public new com.prilatro.gardetix.engine.Input Clone()
        {
            return (com.prilatro.gardetix.engine.Input)base.Clone();
        }

        /// <summary>
        /// Internal, so only this assembly can derive a concrete input from it.
        /// </summary>
        internal unsafe Input(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
