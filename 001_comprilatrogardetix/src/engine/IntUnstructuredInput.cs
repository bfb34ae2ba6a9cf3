/*
 * Unstructured input that takes pen data as int coordinates. Create builds the native object with
 * this class's own fixed constant. The rest mirrors IntStructuredInput: resolution, guide box,
 * single or multiple guide lines, and strokes from callbacks, a stroke object or arrays. It
 * derives from UnstructuredInput and so has no input-unit or string calls. Every method forwards
 * this object and its arguments unchanged to one shared static invoker.
 */
using System;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    public sealed class IntUnstructuredInput : com.prilatro.gardetix.engine.UnstructuredInput, IIntUnstructuredInput
    {
        /// <summary>
        /// Static and shared by all instances; each call names its target by passing this.
        /// </summary>
        private static readonly com.prilatro.gardetix.impl.engine.IIntUnstructuredInputInvoker iIntUnstructuredInputInvoker = new com.prilatro.gardetix.impl.engine.IIntUnstructuredInputInvoker();

        public static unsafe com.prilatro.gardetix.engine.IntUnstructuredInput Create(Engine engine)
        {
            if (engine == null)
            {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }
            // Engine.NativeReference throws InvalidStateException for a disposed engine before any
            // native object is created.
            return new com.prilatro.gardetix.engine.IntUnstructuredInput(engine, Library.CreateObject(engine.NativeReference, (int)VO_ENGINE_T.VO_LongUnstructuredInput));
        }

        public void SetCoordinateResolution(int resolution)
        {
            iIntUnstructuredInputInvoker.SetCoordinateResolution(this, resolution);          
        }

        public void SetGuideBox(int x, int y, int width, int height)
        {
            iIntUnstructuredInputInvoker.SetGuideBox(this, x, y, width, height);
        }

        /// <summary>
        /// Each guide-line overload adds measures: baseline, then toMidline, then toAscender and
        /// toDescender.
        /// </summary>
        public void SetGuideLines(int baseline)
        {
            iIntUnstructuredInputInvoker.SetGuideLines(this, baseline);
        }

        public void SetGuideLines(int baseline, int toMidline)
        {
            iIntUnstructuredInputInvoker.SetGuideLines(this, baseline, toMidline);
        }

        public void SetGuideLines(int baseline, int toMidline, int toAscender, int toDescender)
        {
            iIntUnstructuredInputInvoker.SetGuideLines(this, baseline, toMidline, toAscender, toDescender);
        }

        /// <summary>
        /// Takes a line count, the first baseline and a gap, plus the same optional measures as
        /// SetGuideLines.
        /// </summary>
        public void SetMultipleGuideLines(uint count, int firstBaseline, int gap)
        {
            iIntUnstructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap);          
        }

        public void SetMultipleGuideLines(uint count, int firstBaseline, int gap, int toMidline)
        {
            iIntUnstructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline);
        }

        public void SetMultipleGuideLines(uint count, int firstBaseline, int gap, int toMidline, int toAscender, int toDescender)
        {
            iIntUnstructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline, toAscender, toDescender);
        }

        /// <summary>
        /// The delegates go to the invoker, which does the calling.
        /// </summary>
        public void AddStroke(GetPointCount getPointCount, GetIntX getIntX, GetIntY getIntY)
        {
            iIntUnstructuredInputInvoker.AddStroke(this, getPointCount, getIntX, getIntY);
        }

        public void AddStroke(IIntStroke stroke)
        {
            iIntUnstructuredInputInvoker.AddStroke(this, stroke);
        }

        public void AddStroke(int[] x, int[] y)
        {
            // The arrays are passed unchanged, and no length check happens here.
            iIntUnstructuredInputInvoker.AddStroke(this, x, y);
        }

        /// <summary>
        /// The offsets and count are passed with the arrays, so the wrapper can hand over part of a
        /// larger buffer.
        /// </summary>
        public void AddStroke(int[] x, uint xOffset, int[] y, uint yOffset, uint count)
        {
            iIntUnstructuredInputInvoker.AddStroke(this, x, xOffset, y, yOffset, count);
        }

        /// <summary>
        /// Adds a stride for each array; every value reaches the invoker unchanged.
        /// </summary>
        public void AddStroke(int[] x, uint xOffset, uint xStride, int[] y, uint yOffset, uint yStride, uint count)
        {
            iIntUnstructuredInputInvoker.AddStroke(this, x, xOffset, xStride, y, yOffset, yStride, count);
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
        public new com.prilatro.gardetix.engine.IntUnstructuredInput Clone()
        {
            // The cast holds because the base Clone keeps the runtime type.
            return (com.prilatro.gardetix.engine.IntUnstructuredInput)base.Clone();
        }

        internal unsafe IntUnstructuredInput(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
