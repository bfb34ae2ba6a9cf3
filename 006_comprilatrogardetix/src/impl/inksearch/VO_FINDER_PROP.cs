/*
 * Finder property code, passed by ResetFindScoreThreshold.
 */
namespace com.prilatro.gardetix.impl.inksearch
{
    public enum VO_FINDER_PROP
    {
        VO_FIND_SCORE_THRESHOLD = 0x32D0000
    }
}
