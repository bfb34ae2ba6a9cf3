/*
 * Engine error codes that ServiceInitializer maps to MissingIndexException and
 * MissingQueryException.
 */
namespace com.prilatro.gardetix.impl.inksearch
{
    public enum VO_INKSEARCH_ERR
    {
        VO_MISSING_INDEX = 0x3030000,
        VO_MISSING_QUERY = 0x3030001
    }
}
