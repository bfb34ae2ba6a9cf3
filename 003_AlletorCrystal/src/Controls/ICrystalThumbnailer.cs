using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Alletor.Crystal.Controls
{
	/// <summary>Makes, caches and reloads the thumbnails of grid items (see CrystalThumbnailer).</summary>
	public interface ICrystalThumbnailer
	{
		Image Load(string thumbFullPath, DateTime lastWriteTime);
		void Store(string thumbFullPath, Image thumbImage, DateTime lastWriteTime, ImageFormat imageFormat);
		Image Generate(Image fullImage, Size thumbSize);
		bool Remove(string thumbFullPath);
		bool Exists(string thumbFullPath, DateTime lastWriteTime);
		void AdjustThumbLocation(CrystalImageItem imageItem);
		string GetThumbFullPath(CrystalImageItem imageItem);
		string GetThumbFullPath(string imageName, string thumbLocation, Size thumbSize, ImageFormat imageFormat);
	}
}
