namespace com.prilatro.gardetix.engine
{
    /// <summary>
    /// 	<para>Engine objects that may be compiled before being used in first method
    ///   invocations of the core engine object extend this interface.</para>
    /// </summary>
    public interface ICompilable : IEngineObject
    {
        /// <summary>
        ///   <para>Tells whether the object was compiled successfully.</para>
        /// </summary>
        bool Compiled { get; }

        /// <summary>
        ///   <para>Try to compile the object.</para>
        /// </summary>
        /// <exception href="ArgumentException">
        ///   <para>if the object refers to missing resources.</para>
        /// </exception>
        /// <exception href="LimitExceededException">
        ///   <para>if the engine does not have enough resource
        ///     licenses.</para>
        /// </exception>
        /// <exception href="NotCompiledException"> <para>if the
        ///   object cannot be compiled.</para> </exception>
        /// <exception href="RuntimeErrorException">
        ///   <para>if an error occurs while accessing the
        ///   object.</para>
        /// </exception>
        void Compile();

        /// <summary>
        ///   <para>Like <see cref="Compile()" /> with a
        ///     <see cref="Progress" />
        ///     callback.</para>
        /// </summary>
        /// <param name="progress">the progress callback.</param>
        void Compile(Progress progress);

        /// <summary>
        ///   <para>Try to decompile the object.</para>
        /// </summary>
        /// <exception cref="ModificationAccessDeniedException">
        ///   <para>if too many objects refer to either the object itself or to
        ///     one of its own parent objects.</para>
        /// </exception>
        /// <exception cref="RuntimeErrorException">
        ///   <para>if an error occurs while accessing the
        ///   object.</para>
        /// </exception>
        void Decompile();

        /// <summary>
        ///   <para>Like <see cref="Decompile()" /> with a
        ///     <see cref="Progress" />
        ///     callback.</para>
        /// </summary>
        /// <param name="progress">the progress callback.</param>
        void Decompile(Progress progress);
    }
}
