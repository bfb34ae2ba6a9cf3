namespace com.prilatro.gardetix.engine
{
    /// <summary>
    /// <para>Unstructured input with integer point coordinates: values can only be
    ///   integers.</para>
    /// </summary>
    public interface IIntUnstructuredInput : IUnstructuredInput, IInput
    {
        /// <summary>
        /// Sets the coordinate resolution of this input.
        /// </summary>
        void SetCoordinateResolution(int resolution);

        /// <summary>
        /// Sets an optional guide box for the input.
        /// </summary>
        void SetGuideBox(int x, int y, int width, int height);

        /// <summary>
        /// Sets a single baseline guide.
        /// </summary>
        void SetGuideLines(int baseline);

        /// <summary>
        /// Sets a single baseline and midline guides.
        /// </summary>
        void SetGuideLines(int baseline, int toMidline);

        /// <summary>
        /// Sets a complete set of baseline, midline, ascender and descender guides.
        /// </summary>
        void SetGuideLines(int baseline, int toMidline, int toAscender, int toDescender);

        /// <summary>
        /// Sets multiple baseline guides.
        /// </summary>
        void SetMultipleGuideLines(uint count, int firstBaseline, int gap);

        /// <summary>
        /// Sets multiple complete sets of baseline and midline guides.
        /// </summary>
        void SetMultipleGuideLines(uint count, int firstBaseline, int gap, int toMidline);

        /// <summary>
        /// Sets multiple complete sets of baseline, midline, ascender and descender guides.
        /// </summary>
        void SetMultipleGuideLines(uint count, int firstBaseline, int gap, int toMidline, int toAscender, int toDescender);

        /// <summary>
        /// Adds a stroke to the input.
        /// </summary>
        void AddStroke(GetPointCount getPointCount, GetIntX getIntX, GetIntY getIntY);

        /// <summary>
        /// Adds a stroke to the input.
        /// </summary>
        void AddStroke(int[] x, int[] y);

        /// <summary>
        /// Adds a stroke to the input.
        /// </summary>
        void AddStroke(int[] x, uint xOffset, int[] y, uint yOffset, uint count);

        /// <summary>
        /// Adds a stroke to the input.
        /// </summary>
        void AddStroke(int[] x, uint xOffset, uint xStride, int[] y, uint yOffset, uint yStride, uint count);
    }
}
