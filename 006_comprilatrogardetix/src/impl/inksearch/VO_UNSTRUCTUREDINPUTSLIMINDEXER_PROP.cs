/*
 * Same code as the unstructured indexer's; both ResetDisableMultipleLines methods pass it.
 */
namespace com.prilatro.gardetix.impl.inksearch
{
    public enum VO_UNSTRUCTUREDINPUTSLIMINDEXER_PROP
    {
        VO_DISABLE_MULTIPLE_LINES = 0x12E0000
    }
}
