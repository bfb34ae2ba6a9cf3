namespace  com.prilatro.gardetix.inksearch 
{
	/// <summary>
    /// Defines accuracy levels for InkSearch.Indexer.ResetSizeAccuracyCompromise(). The accuracy ranges from
    /// <code>VO_MINIMIZE_INDEX_SIZE</code>, the most compromising accuracy by creating smaller indexes, to 
    /// <code>VO_MAXIMIZE_ACCURACY</code>, the most accurate index possible.
    /// </summary>
	public enum SizeAccuracyCompromise
	{

		/// <summary>
		/// minimize index size, maximize recognition speed
		/// </summary>
		MINIMIZE_SIZE = 0,
		/// <summary>
		/// maximize accuracy, maximize index size
		/// </summary>
		MAXIMIZE_ACCURACY = 255
	}
}
