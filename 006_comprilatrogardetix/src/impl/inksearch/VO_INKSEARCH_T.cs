/*
 * Native type codes for every InkSearch object, consecutive from 0x320 to 0x330.
 * ServiceInitializer registers each code against its class, and the indexer and finder Create
 * methods pass several of them.
 */
namespace com.prilatro.gardetix.impl.inksearch
{
    public enum VO_INKSEARCH_T
    {
        VO_Indexer = 0x320, //(800)
        VO_UnstructuredInputIndexer = 0x321, //(801)
        VO_StructuredInputIndexer = 0x322, //(802)
        VO_UnstructuredInputSlimIndexer = 0x323, //(803)
        VO_StructuredInputSlimIndexer = 0x324, //(804)
        VO_Index = 0x325, //(805)
        VO_Query = 0x326, //(806)
        VO_VocabularyQuery = 0x327, //(807)
        VO_StringQuery = 0x328, //(808)
        VO_OrQuery = 0x329, //(809)
        VO_AndQuery = 0x32A, //(810)
        VO_AndNotQuery = 0x32B, //(811)
        VO_NearQuery = 0x32C, //(812)
        /// <summary>
        /// Passed by Finder.Create.
        /// </summary>
        VO_Finder = 0x32D, //(813)
        VO_FindResult = 0x32E, //(814)
        VO_OccurrenceIterator = 0x32F, //(815)
        VO_OccurrenceCharacterIterator = 0x330 //(816)
    }
}
