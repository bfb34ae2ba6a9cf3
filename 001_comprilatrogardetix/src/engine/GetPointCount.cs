namespace com.prilatro.gardetix.engine
{
    /// <summary> GetPointCount method.</summary>
    /// <returns> . </returns>
    public delegate uint GetPointCount();
}
