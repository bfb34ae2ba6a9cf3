namespace com.prilatro.gardetix.engine
{
    /// <summary>
    /// 	<para>Base interface for structured input engine objects, e.g. containing handwriting of shapes, writing or gestures.</para>
    /// </summary>
    public interface IStructuredInput : IInput
    {
        /// <summary>
        ///   Sets the <see cref="HandwritingRecommendations" />.
        /// </summary>
        HandwritingRecommendations HandwritingRecommendations { set; }

        /// <summary>
        /// Starts an input unit of the given type.
        /// </summary>
        /// <param name="unit">the type of the input unit to start.</param>
        void StartInputUnit(InputUnit unit);

        /// <summary>
        /// Ends an input unit of the given type.
        /// </summary>
        /// <param name="unit">the type of the input unit to end.</param>
        void EndInputUnit(InputUnit unit);

        /// <summary>
        /// Adds a string to the input.
        /// </summary>
        void AddString(string text);

        /// <summary>
        /// Adds a raw string in binary format to the input.
        /// </summary>
        void AddString(Charset charset, byte[] text);
    }
}
