namespace com.prilatro.gardetix.engine
{
    /// <summary> GetFloatX method.</summary>
    /// <param name="i"> . </param>
    /// <returns> . </returns>
    public delegate float GetFloatX(uint i);
}
