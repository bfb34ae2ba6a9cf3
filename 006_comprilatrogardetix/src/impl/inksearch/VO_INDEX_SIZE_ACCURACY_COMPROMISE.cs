/*
 * Native counterparts of SizeAccuracyCompromise, with the same values 0 and 255.
 */
namespace com.prilatro.gardetix.impl.inksearch
{
    public enum VO_INDEX_SIZE_ACCURACY_COMPROMISE
    {
        VO_MINIMIZE_INDEX_SIZE = 0,
        VO_MAXIMIZE_ACCURACY = 255
    }
}
