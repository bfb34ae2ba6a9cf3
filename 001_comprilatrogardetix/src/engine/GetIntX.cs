namespace com.prilatro.gardetix.engine
{
    /// <summary> GetIntX method.</summary>
    /// <param name="i"> . </param>
    /// <returns> . </returns>
    public delegate int GetIntX(uint i);
}
