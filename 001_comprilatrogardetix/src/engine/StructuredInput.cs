/*
 * Adds the calls common to structured inputs: a write-only handwriting-recommendations setting,
 * start and end calls that take an InputUnit, and text added either as a .NET string or as bytes
 * together with a Charset. Each call forwards this object and its arguments unchanged to one
 * shared static invoker.
 */
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    public abstract class StructuredInput : Input, IStructuredInput
    {  
        private static readonly com.prilatro.gardetix.impl.engine.IStructuredInputInvoker iStructuredInputInvoker = new com.prilatro.gardetix.impl.engine.IStructuredInputInvoker();

        /// <summary>
        /// There is no getter, so a value set here cannot be read back through this wrapper.
        /// </summary>
        public HandwritingRecommendations HandwritingRecommendations
        {
            set 
            {
                iStructuredInputInvoker.SetHandwritingRecommendations(this, value);
            }
        }

        public void StartInputUnit(InputUnit unit)
        {
            iStructuredInputInvoker.StartInputUnit(this, unit);
        }

        public void EndInputUnit(InputUnit unit)
        {
            iStructuredInputInvoker.EndInputUnit(this, unit);
        }

        public void AddString(string text)
        {
            iStructuredInputInvoker.AddString(this, text);
        }

        /// <summary>
        /// Takes raw bytes together with a Charset object instead of a .NET string.
        /// </summary>
        public void AddString(Charset charset, byte[] text)
        {
            iStructuredInputInvoker.AddString(this, charset, text);
        }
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
        public new com.prilatro.gardetix.engine.StructuredInput Clone()
        {
            return (com.prilatro.gardetix.engine.StructuredInput)base.Clone();
        }

        internal unsafe StructuredInput(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
