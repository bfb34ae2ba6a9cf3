namespace com.prilatro.gardetix.engine
{
    /// <summary>
    /// 	<para>Base interface for input engine objects containing either API data and/or
    ///     temporary input data that has not been processed yet.
    ///   </para>
    /// </summary>
    public interface IInput : IEngineObject
    {
        /// <summary>
        ///   <para>Clear the input data and configuration that have not been processed
        ///     yet.</para>
        /// </summary>
        /// <param name="keepMemory">
        ///   <para>
        ///     <code>true</code> to keep memory to be reused later on.
        ///   </para>
        /// </param>
        /// <exception href="ModificationAccessDeniedException">
        ///   <para>if the object is attached to another one.</para>
        /// </exception>
        /// <exception href="RuntimeErrorException">
        ///   <para>if an error occurs while accessing the
        ///   object.</para>
        /// </exception>
        void Clear(bool keepMemory);
    }
}
