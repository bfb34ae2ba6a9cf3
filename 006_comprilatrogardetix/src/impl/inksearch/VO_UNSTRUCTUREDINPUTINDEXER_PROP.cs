/*
 * Unstructured indexer property code, matching the literal in ResetDisableMultipleLines.
 */
namespace com.prilatro.gardetix.impl.inksearch
{
    public enum VO_UNSTRUCTUREDINPUTINDEXER_PROP
    {
        VO_DISABLE_MULTIPLE_LINES = 0x12E0000
    }
}
