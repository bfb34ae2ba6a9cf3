/*
 * Abstract base for unstructured inputs. It adds nothing to Input except a typed Clone, so its
 * subclasses share Clear but have none of StructuredInput's input-unit or string calls.
 */
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    public abstract class UnstructuredInput : com.prilatro.gardetix.engine.Input, com.prilatro.gardetix.engine.IUnstructuredInput
    {
        /**
         * Returns the duplicate of this object.
         * 
         * Implementation notes: as engine objects are mutable structures,
         * any modification to the duplicate object will modify the original object too.
         * This method should only be called when thread synchronization matters.
         * For example, to avoid race conditions in case of simultaneous accesses from different threads,
         * perform engine object modification operations (like <code>set</code> methods) on a duplicated object
         * and expose the duplicated object to users afterwards.
         * The reference count of a duplicated engine object is incremented. 
         */
        public new com.prilatro.gardetix.engine.UnstructuredInput Clone()
        {
            // The cast holds because the base Clone uses MemberwiseClone, which keeps the runtime
            // type.
            return (com.prilatro.gardetix.engine.UnstructuredInput)base.Clone();
        }

        /// <summary>
        /// Internal, so only this assembly can derive the float and int unstructured inputs from
        /// it.
        /// </summary>
        internal unsafe UnstructuredInput(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
