using System;

namespace Alletor.Crystal.Controls
{
	/// <summary>An item whose thumbnail was just collected.</summary>
	public class CrystalImageUpdateEventArgs : EventArgs
	{
		public CrystalImageItem updatedImage;

		public CrystalImageUpdateEventArgs(CrystalImageItem updatedImage)
		{
			this.updatedImage = updatedImage;
		}
	}
}
