/*
 * Indexer property code, passed by ResetSizeAccuracyCompromise.
 */
namespace com.prilatro.gardetix.impl.inksearch
{
    public enum VO_INDEXER_PROP
    {
        VO_INDEX_SIZE_ACCURACY_COMPROMISE = 0x3200000
    }
}
