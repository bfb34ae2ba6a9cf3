namespace com.prilatro.gardetix.engine
{
    /// <summary>
    ///   <para>A stroke of points, a set of related positions with integer x, y coordinates.
    ///   </para>
    /// </summary>
    /// <seealso cref="IntUnstructuredInput.AddStroke(IIntStroke)" />
    /// <seealso cref="IntStructuredInput.AddStroke(IIntStroke)" />
    public interface IIntStroke : IStroke
    {
        /// <summary>
        /// Gets the x coordinate for a given point in the stroke.
        /// </summary>
        int GetX(int i);

        /// <summary>
        /// Gets the y coordinate for a given point in the stroke.
        /// </summary>
        int GetY(int i);
    }
}
