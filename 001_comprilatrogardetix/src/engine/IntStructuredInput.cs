/*
 * Structured input that takes pen data as int coordinates. Create builds the native object with
 * this class's fixed constant. The other methods set an int resolution, guide box and guide lines,
 * and add strokes from callbacks, a stroke object or int arrays. Every method forwards this object
 * and its arguments unchanged to one shared static invoker, which holds all checks and native
 * calls. It inherits the input-unit and string calls from StructuredInput.
 */
using System;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    public sealed class IntStructuredInput : com.prilatro.gardetix.engine.StructuredInput, IIntStructuredInput
    {
        /// <summary>
        /// Shared by every instance; the target travels as the first argument of each call.
        /// </summary>
        private static readonly com.prilatro.gardetix.impl.engine.IIntStructuredInputInvoker iIntStructuredInputInvoker = new com.prilatro.gardetix.impl.engine.IIntStructuredInputInvoker();

        public static unsafe com.prilatro.gardetix.engine.IntStructuredInput Create(Engine engine)
        {
            if (engine == null)
            {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }
            // A disposed engine throws InvalidStateException from NativeReference before any
            // native object is made.
            return new com.prilatro.gardetix.engine.IntStructuredInput(engine, Library.CreateObject(engine.NativeReference, (int)VO_ENGINE_T.VO_LongStructuredInput));
        }

        public void SetCoordinateResolution(int resolution)
        {
            iIntStructuredInputInvoker.SetCoordinateResolution(this, resolution);
        }

        public void SetGuideBox(int x, int y, int width, int height)
        {
            iIntStructuredInputInvoker.SetGuideBox(this, x, y, width, height);
        }

        /// <summary>
        /// The three overloads pass more measures in turn: baseline, then toMidline, then
        /// toAscender and toDescender.
        /// </summary>
        public void SetGuideLines(int baseline)
        {
            iIntStructuredInputInvoker.SetGuideLines(this, baseline);
        }

        public void SetGuideLines(int baseline, int toMidline)
        {
            iIntStructuredInputInvoker.SetGuideLines(this, baseline, toMidline);
        }

        public void SetGuideLines(int baseline, int toMidline, int toAscender, int toDescender)
        {
            iIntStructuredInputInvoker.SetGuideLines(this, baseline, toMidline, toAscender, toDescender);
        }

        /// <summary>
        /// Takes a line count, the first baseline and a gap, followed by the same optional measures
        /// as SetGuideLines.
        /// </summary>
        public void SetMultipleGuideLines(uint count, int firstBaseline, int gap)
        {
            iIntStructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap);
        }

        public void SetMultipleGuideLines(uint count, int firstBaseline, int gap, int toMidline)
        {
            iIntStructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline);
        }

        public void SetMultipleGuideLines(uint count, int firstBaseline, int gap, int toMidline, int toAscender, int toDescender)
        {
            iIntStructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline, toAscender, toDescender);
        }

        /// <summary>
        /// The invoker receives the delegates and calls them itself.
        /// </summary>
        public void AddStroke(GetPointCount getPointCount, GetIntX getIntX, GetIntY getIntY)
        {
            iIntStructuredInputInvoker.AddStroke(this, getPointCount, getIntX, getIntY);
        }

        public void AddStroke(IIntStroke stroke)
        {
            iIntStructuredInputInvoker.AddStroke(this, stroke);
        }

        /// <summary>
        /// No length check happens here; the arrays go to the invoker unchanged.
        /// </summary>
        public void AddStroke(int[] x, int[] y)
        {
            iIntStructuredInputInvoker.AddStroke(this, x, y);
        }

        /// <summary>
        /// The offsets and count are passed with the arrays, so the wrapper can hand over part of a
        /// larger buffer.
        /// </summary>
        public void AddStroke(int[] x, uint xOffset, int[] y, uint yOffset, uint count)
        {
            iIntStructuredInputInvoker.AddStroke(this, x, xOffset, y, yOffset, count);
        }

        /// <summary>
        /// Adds a stride for each array; all arguments go to the invoker as given.
        /// </summary>
        public void AddStroke(int[] x, uint xOffset, uint xStride, int[] y, uint yOffset, uint yStride, uint count)
        {
            iIntStructuredInputInvoker.AddStroke(this, x, xOffset, xStride, y, yOffset, yStride, count);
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
        public new com.prilatro.gardetix.engine.IntStructuredInput Clone()
        {
            // The cast holds because the base Clone keeps the runtime type.
            return (com.prilatro.gardetix.engine.IntStructuredInput)base.Clone();
        }

        internal unsafe IntStructuredInput(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
