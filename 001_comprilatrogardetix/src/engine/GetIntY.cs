namespace com.prilatro.gardetix.engine
{
    /// <summary> GetIntY method.</summary>
    /// <param name="i"> . </param>
    /// <returns> . </returns>
    public delegate int GetIntY(uint i);
}
