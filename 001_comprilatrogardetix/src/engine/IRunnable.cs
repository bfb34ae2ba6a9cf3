namespace com.prilatro.gardetix.engine
{
    /// <summary>
    /// 	<para>Engine objects that must be compiled before being used in first method
    ///   invocations of the core engine object extend this interface.</para>
    /// </summary>
    /// <seealso cref="ICompilable" />
    public interface IRunnable : IEngineObject
    {
        /// <summary>
        ///   <para>Run the object.</para>
        /// </summary>
        /// <exception href="ArgumentException">
        ///   <para>if the object refers to missing resources.</para>
        /// </exception>
        /// <exception href="LimitExceededException">
        ///   <para>if the engine does not have enough resource
        ///     licenses.</para>
        /// </exception>
        /// <exception href="NotCompiledException">
        ///   <para>if the object cannot be compiled.</para>
        /// </exception>
        /// <exception href="RuntimeErrorException">
        ///   <para>if an error occurs while accessing the
        ///   object.</para>
        /// </exception>
        void Run();

        /// <summary>
        ///   <para>Like <see cref="Run()" /> with a progress
        ///     callback.</para>
        /// </summary>
        /// <param name="progress">the progress callback.</param>
        void Run(Progress progress);
    }
}
