using System.Drawing;

namespace Alletor.Crystal.Controls
{
	/// <summary>
	/// An image as shown: imageRect is where it lands on screen (scaled size), zoomScale the scale
	/// from the image's own pixels to that rectangle.
	/// </summary>
	public class CrystalImageDisplayInfo
	{
		public Rectangle imageRect;
		public float zoomScale = 1.0f;

		public Image DisplayImage { get; set; }
	}
}
