/*
 * Typed wrapper for a native coded character set, which is the type that Charset.CodedCharacterSet
 * returns. It adds nothing to EngineObject except a typed Clone.
 */
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    public sealed class CodedCharacterSet : com.prilatro.gardetix.engine.EngineObject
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
        public new com.prilatro.gardetix.engine.CodedCharacterSet Clone()
        {
            // The cast holds because the base Clone uses MemberwiseClone, which keeps the runtime
            // type.
            return (com.prilatro.gardetix.engine.CodedCharacterSet)base.Clone();
        }

        /// <summary>
        /// Internal, so only this assembly can wrap a native reference in this type.
        /// </summary>
        internal unsafe CodedCharacterSet(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
