namespace com.prilatro.gardetix.engine
{
    /// <summary>
    /// 	<para>Engine objects that may be attached by reference to another one
    ///   extend this interface.</para>
    /// </summary>
    public interface IAttachTarget : IEngineObject
    {
        /// <summary>
        /// Returns the number of currently attached engine objects.
        /// </summary>
        uint AttachedCount { get; }

        /// <summary>
        ///   <para>Gets the attached engine object at the given index.</para>
        /// </summary>
        /// <param name="index">the requested index (⩾ 0, &lt; AttachedCount). </param>
        EngineObject GetAttachedAt(uint index);

        /// <summary>
        ///   <para>Adds an engine object to the set of currently attached
        ///     objects.</para>
        /// </summary>
        /// <param name="obj">the engine object to attach.</param>
        void Attach(EngineObject obj);

        /// <summary>
        ///   <para>Removes an engine object from the set of currently attached
        ///     objects.</para>
        /// </summary>
        /// <param name="obj">the engine object to detach. </param>
        void Detach(EngineObject obj);
    }
}
