using System;

namespace Alletor.Crystal.Controls
{
	/// <summary>The image clicked, double-clicked or last shown, with the index range of the selection.</summary>
	public class CrystalImageSelectEventArgs : EventArgs
	{
		public CrystalImageSelectEventArgs(CrystalImageItem crystalImage)
		{
			CrystalImage = crystalImage;
		}

		public CrystalImageItem CrystalImage { get; private set; }
		public bool MultiSelect { get; set; }
		public int StartIndex { get; set; }
		public int EndIndex { get; set; }
	}
}
