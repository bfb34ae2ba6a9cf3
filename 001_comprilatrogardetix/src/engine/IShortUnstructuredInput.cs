namespace com.prilatro.gardetix.engine
{
    /// <summary>
    /// <para>Unstructured input with integer point coordinates: values can only be
    ///   integers.</para>
    /// </summary>
    public interface IShortUnstructuredInput : IUnstructuredInput, IInput
    {
        /// <summary>
        /// Sets the coordinate resolution of this input.
        /// </summary>
        void SetCoordinateResolution(short resolution);

        /// <summary>
        /// Sets an optional guide box for the input.
        /// </summary>
        void SetGuideBox(short x, short y, short width, short height);

        /// <summary>
        /// Sets a single baseline guide.
        /// </summary>
        void SetGuideLines(short baseline);

        /// <summary>
        /// Sets a single baseline and midline guides.
        /// </summary>
        void SetGuideLines(short baseline, short toMidline);

        /// <summary>
        /// Sets a complete set of baseline, midline, ascender and descender guides.
        /// </summary>
        void SetGuideLines(short baseline, short toMidline, short toAscender, short toDescender);

        /// <summary>
        /// Sets multiple baseline guides.
        /// </summary>
        void SetMultipleGuideLines(uint count, short firstBaseline, short gap);

        /// <summary>
        /// Sets multiple complete sets of baseline and midline guides.
        /// </summary>
        void SetMultipleGuideLines(uint count, short firstBaseline, short gap, short toMidline);

        /// <summary>
        /// Sets multiple complete sets of baseline, midline, ascender and descender guides.
        /// </summary>
        void SetMultipleGuideLines(uint count, short firstBaseline, short gap, short toMidline, short toAscender, short toDescender);

        /// <summary>
        /// Adds a stroke to the input.
        /// </summary>
        void AddStroke(GetPointCount getPointCount, GetShortX getShortX, GetShortY getShortY);

        /// <summary>
        /// Adds a stroke to the input.
        /// </summary>
        void AddStroke(short[] x, short[] y);

        /// <summary>
        /// Adds a stroke to the input.
        /// </summary>
        void AddStroke(short[] x, uint xOffset, short[] y, uint yOffset, uint count);

        /// <summary>
        /// Adds a stroke to the input.
        /// </summary>
        void AddStroke(short[] x, uint xOffset, uint xStride, short[] y, uint yOffset, uint yStride, uint count);
    }
}
