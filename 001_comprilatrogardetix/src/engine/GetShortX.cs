namespace com.prilatro.gardetix.engine
{
    /// <summary> GetShortX method.</summary>
    /// <param name="i"> . </param>
    /// <returns> . </returns>
    public delegate short GetShortX(uint i);
}
