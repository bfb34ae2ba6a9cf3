/*
 * Interface codes for the InkSearch provider, result and iterator interfaces, numbered
 * consecutively from 0x384 to 0x388.
 */
namespace com.prilatro.gardetix.impl.inksearch
{
    public enum VO_INKSEARCH_I
    {
        VO_IIndexingResultProvider = 0x384,
        VO_IFindResultProvider = 0x385,
        VO_IFindResult = 0x386,
        VO_IOccurrenceIterator = 0x387,
        VO_IOccurrenceCharacterIterator = 0x388
    }
}
