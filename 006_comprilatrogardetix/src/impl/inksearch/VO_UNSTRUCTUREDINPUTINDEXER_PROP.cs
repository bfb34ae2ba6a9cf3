/*
 * Unstructured indexer property code, passed by ResetDisableMultipleLines.
 */
namespace com.prilatro.gardetix.impl.inksearch
{
    public enum VO_UNSTRUCTUREDINPUTINDEXER_PROP
    {
        VO_DISABLE_MULTIPLE_LINES = 0x12E0000
    }
}
