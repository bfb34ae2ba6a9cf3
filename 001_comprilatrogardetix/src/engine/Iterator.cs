/*
 * Base for native iterators. AtEnd and Next both pass this object to one shared static invoker,
 * which reads and advances the native position.
 */
using System.Runtime.CompilerServices;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    public abstract class Iterator : EngineObject
    {
        private static readonly com.prilatro.gardetix.impl.engine.IIteratorInvoker iIteratorInvoker = new com.prilatro.gardetix.impl.engine.IIteratorInvoker();

        public bool AtEnd
        {
            get 
            {
                return iIteratorInvoker.IsAtEnd(this);
            }
        }

        public void Next()
        {
            iIteratorInvoker.Next(this);
        }

        /// <summary>
        /// The cast holds because the base Clone keeps the runtime type, and the copy holds its own
        /// acquired reference.
        /// </summary>
        public new com.prilatro.gardetix.engine.Iterator Clone()
        {
            return (com.prilatro.gardetix.engine.Iterator) base.Clone();
        }

        /// <summary>
        /// Protected internal, unlike the input wrappers' internal constructors, so derived classes
        /// may also call it.
        /// </summary>
        protected internal unsafe Iterator(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
