using com.prilatro.gardetix.impl.inksearch;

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
		MINIMIZE_SIZE = (int) VO_INDEX_SIZE_ACCURACY_COMPROMISE.VO_MINIMIZE_INDEX_SIZE,
		/// <summary>
		/// maximize accuracy, maximize index size
		/// </summary>
		MAXIMIZE_ACCURACY = (int) VO_INDEX_SIZE_ACCURACY_COMPROMISE.VO_MAXIMIZE_ACCURACY
	}
}
