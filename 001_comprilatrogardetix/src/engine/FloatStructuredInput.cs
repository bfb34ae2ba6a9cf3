/*
 * Structured input that takes pen data as float coordinates. Create builds the native object with
 * this class's fixed constant. The other methods set the coordinate resolution, a guide box,
 * single or multiple guide lines, and add strokes from a stroke object, callbacks or coordinate
 * arrays. Every method passes this object and its arguments unchanged to the invoker, which
 * performs any checks and the native call.
 */
using System;
using com.prilatro.gardetix.impl.engine;

namespace com.prilatro.gardetix.engine
{
    public sealed class FloatStructuredInput : com.prilatro.gardetix.engine.StructuredInput, com.prilatro.gardetix.engine.IFloatStructuredInput
    {
        /// <summary>
        /// Unlike the static invokers in the base classes, this invoker is created per instance;
        /// all float calls go through it.
        /// </summary>
        private readonly com.prilatro.gardetix.impl.engine.IFloatStructuredInputInvoker iFloatStructuredInputInvoker = new com.prilatro.gardetix.impl.engine.IFloatStructuredInputInvoker();

        public static unsafe com.prilatro.gardetix.engine.FloatStructuredInput Create(Engine engine)
        {
            if (engine == null)
            {
                throw new System.NullReferenceException("invalid parent engine: null is not allowed");
            }
            // Engine.NativeReference throws InvalidStateException for a disposed engine before any
            // native object is created.
            return new com.prilatro.gardetix.engine.FloatStructuredInput(engine, Library.CreateObject(engine.NativeReference, (int)VO_ENGINE_T.VO_FloatStructuredInput));
        }

        public void SetCoordinateResolution(float resolution)
        {
            iFloatStructuredInputInvoker.SetCoordinateResolution(this, resolution);
        }

        public void SetGuideBox(float x, float y, float width, float height)
        {
            iFloatStructuredInputInvoker.SetGuideBox(this, x, y, width, height);
        }

        /// <summary>
        /// The guide-line overloads differ only in how many measures they pass: the baseline alone,
        /// then also toMidline, then also toAscender and toDescender.
        /// </summary>
        public void SetGuideLines(float baseline)
        {
            iFloatStructuredInputInvoker.SetGuideLines(this, baseline);
        }

        public void SetGuideLines(float baseline, float toMidline)
        {
            iFloatStructuredInputInvoker.SetGuideLines(this, baseline, toMidline);
        }

        public void SetGuideLines(float baseline, float toMidline, float toAscender, float toDescender)
        {
            iFloatStructuredInputInvoker.SetGuideLines(this, baseline, toMidline, toAscender, toDescender);
        }

        /// <summary>
        /// Takes a line count, the first baseline and a gap, followed by the same optional measures
        /// as SetGuideLines.
        /// </summary>
        public void SetMultipleGuideLines(uint count, float firstBaseline, float gap)
        {
            iFloatStructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap);
        }

        public void SetMultipleGuideLines(uint count, float firstBaseline, float gap, float toMidline)
        {
            iFloatStructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline);
        }

        public void SetMultipleGuideLines(uint count, float firstBaseline, float gap, float toMidline, float toAscender, float toDescender)
        {
            iFloatStructuredInputInvoker.SetMultipleGuideLines(this, count, firstBaseline, gap, toMidline, toAscender, toDescender);
        }

        public void AddStroke(com.prilatro.gardetix.engine.IFloatStroke stroke)
        {
            iFloatStructuredInputInvoker.AddStroke(this, stroke);
        }

        /// <summary>
        /// The invoker receives the three delegates themselves, so they are called from inside the
        /// invoker rather than here.
        /// </summary>
        public void AddStroke(GetPointCount getPointCount, GetFloatX getFloatX, GetFloatY getFloatY)
        {
            iFloatStructuredInputInvoker.AddStroke(this, getPointCount, getFloatX, getFloatY);
        }

        /// <summary>
        /// No length check happens here; both arrays go to the invoker unchanged.
        /// </summary>
        public void AddStroke(float[] x, float[] y)
        {
            iFloatStructuredInputInvoker.AddStroke(this, x, y);
        }

        /// <summary>
        /// The start offsets and point count travel with the arrays, so the wrapper can hand over
        /// part of a larger buffer.
        /// </summary>
        public void AddStroke(float[] x, uint xOffset, float[] y, uint yOffset, uint count)
        {
            iFloatStructuredInputInvoker.AddStroke(this, x, xOffset, y, yOffset, count);
        }

        /// <summary>
        /// Adds a stride per array to the offsets and count; all of them reach the invoker
        /// unchanged.
        /// </summary>
        public void AddStroke(float[] x, uint xOffset, uint xStride, float[] y, uint yOffset, uint yStride, uint count)
        {
            iFloatStructuredInputInvoker.AddStroke(this, x, xOffset, xStride, y, yOffset, yStride, count);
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
        public new com.prilatro.gardetix.engine.FloatStructuredInput Clone()
        {
            // The cast holds because the base Clone keeps the runtime type.
            return (com.prilatro.gardetix.engine.FloatStructuredInput)base.Clone();
        }

        internal unsafe FloatStructuredInput(com.prilatro.gardetix.engine.Engine engine, void* reference) : base(engine, reference)
        {
        }
    }
}
