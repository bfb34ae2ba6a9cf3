/*
 * Collects the image entries of a zip archive: InitCompressedFile names the archive and makes its
 * unpack folder (ImageLocation) below UnpackLocationRoot; CollectImages builds one item per image
 * entry (its ZipEntry in Tag), unpacks the entries not yet on disk and lays out the grid. Pictures
 * then load from the unpacked files as in CrystalFileCollector. Folders, dot-named files,
 * non-images and entries that would land outside ImageLocation are skipped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Alletor.Crystal.Tools;
using ICSharpCode.SharpZipLib.Zip;

namespace Alletor.Crystal.Controls
{
	[ToolboxItem(false)]
	public class CrystalZipCollector : CrystalFileCollector, ICrystalCompressedCollector
	{
		private string _unpackLocationRoot = string.Empty;
		private string _zipFileName = string.Empty;
		protected ZipFile _zipFile = null;

		public CrystalZipCollector()
		{
			// Unpack folders live under the per-user application data path, next to the
			// collector's thumbs folder.
			UnpackLocationRoot = Path.Combine(Application.UserAppDataPath, "unpack");
		}

		public string UnpackLocationRoot { get { return _unpackLocationRoot; } set { _unpackLocationRoot = value; } }
		public string CompressedFileName { get { return _zipFileName; } set { _zipFileName = value; } }

		/// <summary>The open archive of CompressedFileName (opened anew when the name changed), or null.</summary>
		public object CompressedFile
		{
			get
			{
				if (string.IsNullOrEmpty(CompressedFileName))
					return null;
				if (_zipFile == null || _zipFile.Name != CompressedFileName)
					_zipFile = new ZipFile(CompressedFileName);
				return _zipFile;
			}
		}

		public void InitCompressedFile(string compressedFileName)
		{
			// A missing or unnamed archive leaves the name and ImageLocation as they were.
			if (string.IsNullOrEmpty(compressedFileName) || !File.Exists(compressedFileName))
				return;
			CompressedFileName = compressedFileName;
			// The folder name is a hash of the lower-cased archive path, so paths that differ only
			// in case share one folder. The trailing separator ends ImageLocation.
			ImageLocation = Path.Combine(UnpackLocationRoot, compressedFileName.ToLower().GetHashCode().ToString()) + Path.DirectorySeparatorChar;
			if (!Directory.Exists(ImageLocation))
				Directory.CreateDirectory(ImageLocation);
		}

		public bool UncompressFiles()
		{
			try
			{
				// When no archive is named, CompressedFile is null and the loop fails; the error
				// is logged and false is returned.
				ZipFile zipFile = (ZipFile)CompressedFile;
				foreach (ZipEntry entry in zipFile)
				{
					// Unlike CollectImages, this extracts every image entry and overwrites files
					// that are already unpacked.
					if (IsEntryImage(entry))
						ExtractEntry(zipFile, entry);
				}
				return true;
			}
			catch (Exception e)
			{
				CrystalLogger.LogException("CrystalZipCollector UncompressFiles", e);
			}
			return false;
		}

		public bool RemovedUncompressedFiles()
		{
			try
			{
				// Removes the unpack folder and everything under it; a missing folder counts as
				// success.
				if (Directory.Exists(ImageLocation))
					Directory.Delete(ImageLocation, true);
				return true;
			}
			catch (Exception e)
			{
				CrystalLogger.LogException("CrystalZipCollector RemovedUncompressedFiles", e);
			}
			return false;
		}

		public override bool CollectImages()
		{
			if (string.IsNullOrEmpty(CompressedFileName) || !File.Exists(CompressedFileName) || GridViewList == null)
				return false;

			PurgeImages();
			_gridModel = new CrystalImageGridModel();
			_gridModel.View = GridViewList[0];
			// Drops the cached archive, so CompressedFile opens the file afresh and picks up any
			// change made since it was last opened.
			_zipFile = null;
			try
			{
				ZipFile zipFile = (ZipFile)CompressedFile;
				List<CrystalImageItem> imageList = new List<CrystalImageItem>();
				foreach (ZipEntry entry in zipFile)
				{
					if (!IsEntryImage(entry))
						continue;
					CrystalImageItem item = CreateCrystalImage();
					item.ImageLocation = ImageLocation;
					item.ImageName = entry.Name;
					// Tag holds the entry this item came from.
					item.Tag = entry;
					// Uses the same tooltip layout as CrystalFileCollector, with the entry's date
					// and uncompressed size. The assignments inside also set ImageFormatString and
					// ImageSize.
					item.ToolTipText = item.ImageName + "\n" + entry.DateTime.ToShortDateString() + "\nType: " +
						(item.ImageFormatString = CrystalTools.GetFileExtension(entry.Name).TrimStart('.').ToUpper()) +
						" Image\nSize: " + (item.ImageSize = CrystalTools.FormatFileSizeString(entry.Size));
					item.LastWriteTime = item.CreationTime = entry.DateTime;
					SetImageFormat(ref item, CrystalTools.GetFileExtension(entry.Name));
					item.BorderColor = GridViewList[0].CellBorderColor;
					Thumbnailer.AdjustThumbLocation(item);
					imageList.Add(item);
					if (!File.Exists(item.ImageFullPath))
						ExtractEntry(zipFile, entry);
				}
				// Added before sorting, because the empty model keeps this list itself and the
				// sort then orders the model.
				_gridModel.AddList(imageList);
				SortCrystalList(CrystalSortType.ImageName, true, imageList);
			}
			catch (Exception e)
			{
				CrystalLogger.LogException("CrystalZipCollector CollectImages", e);
				// Returns before the grid is laid out or the thumbnail thread is started.
				return false;
			}

			_gridModel.CalculateVirtualGrid();
			StartThumbnailThread();
			UpdateResizeVirtualGrid();
			return true;
		}

		private bool IsEntryImage(ZipEntry entry)
		{
			if (entry.IsDirectory || !CrystalTools.IsFileImage(entry.Name))
				return false;
			if (CrystalTools.GetFileNameWithoutPath(entry.Name).StartsWith("."))
				return false;
			// The entry must land inside ImageLocation (no "../" or rooted names).
			string basePath = Path.GetFullPath(string.IsNullOrEmpty(ImageLocation) ? "." : ImageLocation).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return Path.GetFullPath(Path.Combine(basePath, entry.Name)).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}

		private void ExtractEntry(ZipFile zipFile, ZipEntry entry)
		{
			string target = Path.Combine(ImageLocation, entry.Name);
			// Entry names may include subfolders, so the target's folder is created first;
			// CreateDirectory does nothing when it already exists.
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			// File.Create overwrites any file already there, and both streams are closed even when
			// copying fails.
			using (Stream input = zipFile.GetInputStream(entry))
			using (FileStream output = File.Create(target))
				input.CopyTo(output);
		}
	}
}
