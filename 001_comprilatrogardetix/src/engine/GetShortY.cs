namespace com.prilatro.gardetix.engine
{
    /// <summary> GetShortY method.</summary>
    /// <param name="i"> . </param>
    /// <returns> . </returns>
    public delegate short GetShortY(uint i);
}
