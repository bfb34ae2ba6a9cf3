namespace com.prilatro.gardetix.engine
{
    /// <summary>
    /// <para>Unstructured input with floating-point point coordinates: values can be
    ///   real numbers.</para>
    /// </summary>
    public interface IFloatUnstructuredInput : IUnstructuredInput, IInput
    {
        /// <summary>
        /// Sets the coordinate resolution of this input.
        /// </summary>
        void SetCoordinateResolution(float resolution);

        /// <summary>
        /// Sets an optional guide box for the input.
        /// </summary>
        void SetGuideBox(float x, float y, float width, float height);

        /// <summary>
        /// Sets a single baseline guide.
        /// </summary>
        void SetGuideLines(float baseline);

        /// <summary>
        /// Sets a single baseline and midline guides.
        /// </summary>
        void SetGuideLines(float baseline, float toMidline);

        /// <summary>
        /// Sets a complete set of baseline, midline, ascender and descender guides.
        /// </summary>
        void SetGuideLines(float baseline, float toMidline, float toAscender, float toDescender);

        /// <summary>
        /// Sets multiple baseline guides.
        /// </summary>
        void SetMultipleGuideLines(uint count, float firstBaseline, float gap);

        /// <summary>
        /// Sets multiple complete sets of baseline and midline guides.
        /// </summary>
        void SetMultipleGuideLines(uint count, float firstBaseline, float gap, float toMidline);

        /// <summary>
        /// Sets multiple complete sets of baseline, midline, ascender and descender guides.
        /// </summary>
        void SetMultipleGuideLines(uint count, float firstBaseline, float gap, float toMidline, float toAscender, float toDescender);

        /// <summary>
        /// Adds a stroke to the input.
        /// </summary>
        void AddStroke(IFloatStroke stroke);

        /// <summary>
        /// Adds a stroke to the input.
        /// </summary>
        void AddStroke(GetPointCount getPointCount, GetFloatX getFloatX, GetFloatY getFloatY);

        /// <summary>
        /// Adds a stroke to the input.
        /// </summary>
        void AddStroke(float[] x, float[] y);

        /// <summary>
        /// Adds a stroke to the input.
        /// </summary>
        void AddStroke(float[] x, uint xOffset, float[] y, uint yOffset, uint count);

        /// <summary>
        /// Adds a stroke to the input.
        /// </summary>
        void AddStroke(float[] x, uint xOffset, uint xStride, float[] y, uint yOffset, uint yStride, uint count);
    }
}
