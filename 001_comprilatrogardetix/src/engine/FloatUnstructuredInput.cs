/*
 * Unstructured input that takes pen data as float coordinates. Create builds the native object
 * with this class's own fixed constant. The other methods mirror FloatStructuredInput: resolution,
 * guide box, single or multiple guide lines, and strokes from an object, callbacks or arrays. It
 * derives from UnstructuredInput, so it has no input-unit or string calls. Every method forwards
 * this object and its arguments unchanged to one shared static invoker.
 */
using System;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    public sealed class FloatUnstructuredInput : com.prilatro.gardetix.engine.UnstructuredInput, com.prilatro.gardetix.engine.IFloatUnstructuredInput
    {
        /// <summary>
        /// Static and shared by all instances; each call identifies its target by passing this.
        /// </summary>
        private static readonly com.prilatro.gardetix.impl.engine.IFloatUnstructuredInputInvoker iFloatUnstructuredInputInvoker = new com.prilatro.gardetix.impl.engine.IFloatUnstructuredInputInvoker();

        public static unsafe com.prilatro.gardetix.engine.FloatUnstructuredInput Create(Engine engine)
        {
            if (engine == null)
            {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }
            // Engine.NativeReference throws InvalidStateException for a disposed engine before
            // anything is created.
            return new com.prilatro.gardetix.engine.FloatUnstructuredInput(engine, Library.CreateObject(engine.NativeReference, (int)VO_ENGINE_T.VO_FloatUnstructuredInput));
        }

        public void SetCoordinateResolution(float resolution)
        {
            iFloatUnstructuredInputInvoker.SetCoordinateResolution(this, resolution);

        }

        public void SetGuideBox(float x, float y, float width, float height)
        {
            iFloatUnstructuredInputInvoker.SetGuideBox(this, x, y, width, height);

        }

        /// <summary>
        /// The guide-line overloads add measures step by step: baseline, then toMidline, then
        /// toAscender and toDescender.
        /// </summary>
        public void SetGuideLines(float baseline)
        {
            iFloatUnstructuredInputInvoker.SetGuideLines(this, baseline);

        }

        public void SetGuideLines(float baseline, float toMidline)
        {
            iFloatUnstructuredInputInvoker.SetGuideLines(this, baseline, toMidline);

        }

        public void SetGuideLines(float baseline, float toMidline, float toAscender, float toDescender)
        {
            iFloatUnstructuredInputInvoker.SetGuideLines(this, baseline, toMidline, toAscender, toDescender);

        }

        /// <summary>
        /// Takes a line count, the first baseline and a gap, plus the same optional measures as
        /// SetGuideLines.
        /// </summary>
        public void SetMultipleGuideLines(uint count, float firstBaseline, float gap)
        {
            iFloatUnstructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap);

        }

        public void SetMultipleGuideLines(uint count, float firstBaseline, float gap, float toMidline)
        {
            iFloatUnstructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline);

        }

        public void SetMultipleGuideLines(uint count, float firstBaseline, float gap, float toMidline, float toAscender, float toDescender)
        {
            iFloatUnstructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline, toAscender, toDescender);

        }

        public void AddStroke(com.prilatro.gardetix.engine.IFloatStroke stroke)
        {
            iFloatUnstructuredInputInvoker.AddStroke(this, stroke);

        }

        /// <summary>
        /// The delegates are handed to the invoker, which calls them; nothing is read from them
        /// here.
        /// </summary>
        public void AddStroke(GetPointCount getPointCount, GetFloatX getFloatX, GetFloatY getFloatY)
        {
            iFloatUnstructuredInputInvoker.AddStroke(this, getPointCount, getFloatX, getFloatY);

        }

        public void AddStroke(float[] x, float[] y)
        {
            // No check that the arrays match in length happens here; they reach the invoker
            // unchanged.
            iFloatUnstructuredInputInvoker.AddStroke(this, x, y);

        }

        /// <summary>
        /// The offsets and count are passed along with the arrays, so the wrapper can hand over
        /// part of a larger buffer.
        /// </summary>
        public void AddStroke(float[] x, uint xOffset, float[] y, uint yOffset, uint count)
        {
            iFloatUnstructuredInputInvoker.AddStroke(this, x, xOffset, y, yOffset, count);

        }

        public void AddStroke(float[] x, uint xOffset, uint xStride, float[] y, uint yOffset, uint yStride, uint count)
        {
            // Adds a stride for each array; every argument reaches the invoker unchanged.
            iFloatUnstructuredInputInvoker.AddStroke(this, x, xOffset, xStride, y, yOffset, yStride, count);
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
        public new com.prilatro.gardetix.engine.FloatUnstructuredInput Clone()
        {
            // The cast holds because the base Clone keeps the runtime type.
            return (com.prilatro.gardetix.engine.FloatUnstructuredInput)base.Clone();
        }

        internal unsafe FloatUnstructuredInput(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
