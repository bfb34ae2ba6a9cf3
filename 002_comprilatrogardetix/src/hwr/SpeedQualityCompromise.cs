using com.prilatro.gardetix;
using com.prilatro.gardetix.hwr;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.hwr;

namespace com.prilatro.gardetix.hwr {
/// <summary>
/// The speed/quality compromise influences the execution speed of the recognition to privilege speed over quality results
/// or quality results over speed.
/// The property is higher than <see cref="SpeedQualityCompromise.MAXIMIZE_SPEED"/> and lower than
/// <see cref="SpeedQualityCompromise.MAXIMIZE_QUALITY"/> to find a compromise between speed and quality.
/// </summary>
/// <seealso cref="SpeedQualityCompromise.MAXIMIZE_SPEED"/>
/// <seealso cref="SpeedQualityCompromise.MAXIMIZE_QUALITY"/>
public enum SpeedQualityCompromise {
	/// <summary>
	/// Recognition speed is privileged over recognition quality.
	/// </summary>
	MAXIMIZE_SPEED = (int)VO_SPEED_QUALITY_COMPROMISE.VO_MAXIMIZE_SPEED,

	/// <summary>
	/// Recognition quality is privileged over recognition speed.
	/// </summary>
	MAXIMIZE_QUALITY = (int)VO_SPEED_QUALITY_COMPROMISE.VO_MAXIMIZE_QUALITY	
}

}
