namespace com.prilatro.gardetix.engine
{
    /// <summary> GetFloatY method.</summary>
    /// <param name="i"> . </param>
    /// <returns> . </returns>
    public delegate float GetFloatY(uint i);
}
