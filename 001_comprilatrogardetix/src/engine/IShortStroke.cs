namespace com.prilatro.gardetix.engine
{
    /// <summary>
    ///   <para>A stroke of points, a set of related positions with short x, y coordinates.
    ///   </para>
    /// </summary>
    /// <seealso cref="ShortUnstructuredInput.AddStroke(IShortStroke)" />
    /// <seealso cref="ShortStructuredInput.AddStroke(IShortStroke)" />
    public interface IShortStroke : IStroke
    {
        /// <summary>
        /// Gets the x coordinate for a given point in the stroke.
        /// </summary>
        short GetX(int i);

        /// <summary>
        /// Gets the y coordinate for a given point in the stroke.
        /// </summary>
        short GetY(int i);
    }
}
