/*
 * Holds slideshow settings as plain properties that XmlSerializer writes and reads under a
 * crystalSlideShowOptions root, with one element per property.
 */
using System.Xml.Serialization;

namespace Alletor.Crystal.Controls
{
	/// <summary>
	/// CrystalSlideShowOptions is a helper class for the CrystalTrayControl 
	/// for the serialization of certain properties
	/// </summary>
	[XmlRoot( "crystalSlideShowOptions" )]
	public class CrystalSlideShowOptions
	{
		/// <summary>
		/// These defaults apply to new objects and to any element missing from deserialized XML:
		/// interval 2.0, hold 3000, Cycle effect, repeat and shuffle off.
		/// </summary>
		private float _imageIntervalTime = 2.0F;
		private int _intervalImageHold = 3000;
		private SlideShowEffect _slideEffect = SlideShowEffect.Cycle;
		private bool _repeatMode = false;
		private bool _shuffleMode = false;

		[XmlElement("ImageIntervalTime")]
		public float ImageIntervalTime
		{
			get
			{
				return _imageIntervalTime;
			}
			set
			{
				_imageIntervalTime = value;
			}
		}

		[XmlElement("IntervalImageHold")]
		public int IntervalImageHold
		{
			get
			{
				return _intervalImageHold;
			}
			set
			{
				_intervalImageHold = value;
			}
		}

		[XmlElement("SlideEffect")]
		public SlideShowEffect SlideEffect
		{
			get
			{
				return _slideEffect;
			}
			set
			{
				_slideEffect = value;
			}
		}

		[XmlElement("RepeatMode")]
		public bool RepeatMode
		{
			get
			{
				return _repeatMode;
			}
			set
			{
				_repeatMode = value;
			}
		}

		[XmlElement("ShuffleMode")]
		public bool ShuffleMode
		{
			get
			{
				return _shuffleMode;
			}
			set
			{
				_shuffleMode = value;
			}
		}

		/// <summary>
		/// XmlSerializer needs this public parameterless constructor to create instances.
		/// </summary>
		public CrystalSlideShowOptions()
		{
			
		}

	}
}
