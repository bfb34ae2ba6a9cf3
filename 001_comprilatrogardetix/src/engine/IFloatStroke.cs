namespace com.prilatro.gardetix.engine
{
    /// <summary>
    ///   <para>A stroke of points, a set of related positions with float x, y coordinates.
    ///   </para>
    /// </summary>
    /// <seealso cref="FloatUnstructuredInput.AddStroke(IFloatStroke)" />
    /// <seealso cref="FloatStructuredInput.AddStroke(IFloatStroke)" />
    public interface IFloatStroke : IStroke
    {
        /// <summary>
        /// Gets the x coordinate for a given point in the stroke.
        /// </summary>
        float GetX(int i);

        /// <summary>
        /// Gets the y coordinate for a given point in the stroke.
        /// </summary>
        float GetY(int i);
    }
}
