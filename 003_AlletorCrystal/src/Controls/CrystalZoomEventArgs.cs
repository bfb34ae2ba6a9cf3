using System;

namespace Alletor.Crystal.Controls
{
	/// <summary>A zoom request (Ctrl+wheel): its direction, the view's size mode and its zoom factor at the time.</summary>
	public class CrystalZoomEventArgs : EventArgs
	{
		public CrystalZoomEventArgs(bool zoomUp, SizeMode sizeMode, float zoomFactor)
		{
			ZoomUp = zoomUp;
			SizeMode = sizeMode;
			ZoomFactor = zoomFactor;
		}

		public bool ZoomUp { get; private set; }
		public SizeMode SizeMode { get; private set; }
		public float ZoomFactor { get; private set; }
	}
}
