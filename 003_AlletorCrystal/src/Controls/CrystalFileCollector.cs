/*
 * Collects the image files of one folder (ImageLocation) as grid items and loads each picture from
 * its file when asked. CollectImages replaces the items; CollectImages(group) appends a group: its
 * header, then the images of the group's folder (group.ImageLocation). Files whose name starts
 * with a dot and files that are no images are left out. Pictures are read into memory, so the
 * files stay free.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using Alletor.Crystal.Tools;

namespace Alletor.Crystal.Controls
{
	/// <summary>
	/// Needs at least one view. The first view becomes the model's View and supplies the cell
	/// border colour.
	/// </summary>
	[ToolboxItem(false)]
	public class CrystalFileCollector : CrystalCollector
	{
		/// <summary>
		/// Any read or decode failure, such as a missing file or non-image data, is logged and
		/// gives null instead of throwing.
		/// </summary>
		public override Image LoadImage(string imageFullPath)
		{
			try
			{
				return Image.FromStream(new MemoryStream(File.ReadAllBytes(imageFullPath)));
			}
			catch (Exception e)
			{
				CrystalLogger.LogException("CrystalFileCollector LoadImage", e);
			}
			return null;
		}

		public override bool LoadImage(ref CrystalImageItem imageItem)
		{
			if (imageItem == null)
				return false;
			// The result is stored even when null, so a failed load replaces any earlier
			// FullImage. The return value tells CollectThumbnailImage whether to build a
			// thumbnail.
			imageItem.FullImage = LoadImage(imageItem.ImageFullPath);
			return imageItem.FullImage != null;
		}

		public override bool CollectImages()
		{
			if (GridViewList == null || string.IsNullOrEmpty(ImageLocation) || !Directory.Exists(ImageLocation))
				return false;

			// PurgeImages stops the thumbnail thread and disposes the old items' images before the
			// model is replaced.
			PurgeImages();
			_gridModel = new CrystalImageGridModel();
			_gridModel.View = GridViewList[0];

			List<CrystalImageItem> fileList = CollectFolderImages(ImageLocation);
			// The fresh, empty model keeps fileList itself, so the sort that follows also orders
			// the model's items.
			_gridModel.AddList(fileList);
			SortCrystalList(CrystalSortType.ImageName, true, fileList);

			// The grid must be laid out before the thumbnail thread starts. Thumbnails are sized
			// to each item's ImageRect, and an item with an empty ImageRect gets none.
			_gridModel.CalculateVirtualGrid();
			StartThumbnailThread();
			UpdateResizeVirtualGrid();
			return true;
		}

		public override bool CollectImages(CrystalGroupItem groupItem)
		{
			if (GridViewList == null || groupItem == null || string.IsNullOrEmpty(groupItem.ImageLocation) || !Directory.Exists(groupItem.ImageLocation))
				return false;

			// Only stops the thumbnail thread; existing items stay, and the group is appended
			// after them.
			KillCollectionThread();
			if (_gridModel == null)
			{
				_gridModel = new CrystalImageGridModel();
				_gridModel.View = GridViewList[0];
			}

			List<CrystalImageItem> fileList = CollectFolderImages(groupItem.ImageLocation);
			// The list is sorted before it is added, because a non-empty model copies the items
			// rather than keeping the list.
			SortCrystalList(CrystalSortType.ImageName, true, fileList);
			groupItem.CrystalImageList = fileList;
			List<CrystalImageItem> groupList = new List<CrystalImageItem>();
			groupList.Add(groupItem);
			groupList.AddRange(fileList);
			_gridModel.AddList(groupList);

			_gridModel.CalculateVirtualGrid();
			StartThumbnailThread();
			UpdateResizeVirtualGrid();
			return true;
		}

		protected virtual List<CrystalImageItem> CollectFolderImages(string folder)
		{
			List<CrystalImageItem> fileList = new List<CrystalImageItem>();
			foreach (string path in Directory.GetFiles(folder))
			{
				FileInfo file = new FileInfo(path);
				// Example: ".thumb.jpg" is skipped by the dot rule even though its extension is an
				// image one.
				if (file.Name.StartsWith(".") || !CrystalTools.IsFileImage(file.Name))
					continue;
				CrystalImageItem item = CreateCrystalImage();
				item.ImageLocation = folder;
				item.ImageName = file.Name;
				SetToolTipText(ref item, file);
				SetImageAttributes(ref item, file);
				item.BorderColor = GridViewList[0].CellBorderColor;
				Thumbnailer.AdjustThumbLocation(item);
				fileList.Add(item);
			}
			return fileList;
		}

		protected virtual void SetToolTipText(ref CrystalImageItem theImage, FileInfo file)
		{
			StringBuilder toolTip = new StringBuilder();
			toolTip.Append(theImage.ImageName);
			toolTip.Append("\n");
			toolTip.Append(file.LastWriteTime.ToShortDateString());
			toolTip.Append("\nType: ");
			string imageFileType = CrystalTools.GetFileExtension(file.Name);
			if (imageFileType != string.Empty)
				imageFileType = imageFileType.Remove(0, 1);
			theImage.ImageFormatString = imageFileType.ToUpper();
			toolTip.Append(theImage.ImageFormatString);
			toolTip.Append(" Image");
			toolTip.Append("\nSize: ");
			theImage.ImageSize = CrystalTools.FormatFileSizeString(file.Length);
			toolTip.Append(theImage.ImageSize);
			theImage.ToolTipText = toolTip.ToString();
		}

		protected virtual void SetImageAttributes(ref CrystalImageItem theImage, FileInfo file)
		{
			theImage.LastWriteTime = file.LastWriteTime;
			theImage.CreationTime = file.CreationTime;
			SetImageFormat(ref theImage, CrystalTools.GetFileExtension(file.Name));
		}
	}
}
