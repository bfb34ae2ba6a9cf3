using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr {
/// <summary>
/// The recognition mode allows one to switch between synchronous and asynchronous recognitions.
/// </summary>
/// <seealso cref="RecognitionMode.AUTO"/>
/// <seealso cref="RecognitionMode.ASYNCHRONOUS"/>
/// <seealso cref="RecognitionMode.SYNCHRONOUS"/>
public enum RecognitionMode {
    AUTO = (int)VO_RECOGNITION_MODE.VO_AUTO,
    ASYNCHRONOUS = (int)VO_RECOGNITION_MODE.VO_ASYNCHRONOUS,
    SYNCHRONOUS = (int)VO_RECOGNITION_MODE.VO_SYNCHRONOUS
}

}
