namespace com.prilatro.gardetix.engine
{
    /// <summary>
    ///   <para>A generic stroke of points, a set of related positions with x, y coordinates.
    ///   </para>
    /// </summary>
    public interface IStroke
    {
        /// <summary>
        ///   <para>Gets the number of points in this stroke.</para>
        /// </summary>
        int PointCount { get; }
    }
}
