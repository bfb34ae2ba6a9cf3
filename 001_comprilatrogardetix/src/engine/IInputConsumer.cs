namespace com.prilatro.gardetix.engine
{
    /// <summary>
    /// <para>Engine objects that may take any kind of <see cref="IInput"/> input consisting of
    ///   either API data and/or temporary input data that has not been processed
    ///   yet extend this interface.</para>
    /// </summary>
    public interface IInputConsumer : IInput
    {
        /// <summary>
        ///   <para>Clear the input data and configuration that have not been processed
        ///     yet.</para>
        /// </summary>
        /// <param name="keepMemory"><code>true</code> to keep memory to be reused later on.</param>
        new void Clear(bool keepMemory);

        /// <summary>
        /// <para>Gets and sets the input used by this engine object.</para>
        /// </summary>
        /// <exception href="ReadOnlyPropertyException">
        ///   <para>if the specified input is read-only.</para>
        /// </exception>
        /// <exception href="RuntimeErrorException">
        ///   <para>if an error occurs while accessing the
        ///   object.</para>
        /// </exception>
        IInput Source { get; set; }
    }
}
