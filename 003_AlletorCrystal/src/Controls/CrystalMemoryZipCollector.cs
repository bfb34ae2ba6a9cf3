/*
 * Lists the image files inside a zip archive as grid items and loads each picture from the archive
 * only when asked. CollectImages clears the old items, walks the archive's entries, and builds one
 * item per image entry, with its tooltip, dates and format. It keeps each item's ZipEntry in Tag,
 * which LoadImage later uses to read that entry's bytes from CompressedFile. After the grid is
 * laid out, a new background thread runs CollectThumbnailImages, replacing any earlier one.
 */
namespace Alletor.Crystal.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Text;
    using System.ComponentModel;
    using System.Threading;
    using Alletor.Crystal;
    using Alletor.Crystal.Tools;
    using ICSharpCode.SharpZipLib.Zip;

    [ToolboxItem(false)]
    public class CrystalMemoryZipCollector : CrystalZipCollector
    {
        // Methods
        public override bool LoadImage(ref CrystalImageItem imageItem)
        {
            // Items without a Tag were not made by CollectImages, so there is no entry to read and
            // the load fails.
            if ((imageItem == null) || (imageItem.Tag == null))
            {
                return false;
            }
            try
            {
                ZipEntry entry = (ZipEntry)imageItem.Tag;
                if (entry != null)
                {
                    ZipFile compressedFile = (ZipFile)base.CompressedFile;
                    if (compressedFile != null)
                    {
                        // Decodes the full picture from a copy of the entry in memory, so nothing is
                        // extracted to disk; the image keeps that copy as its stream for its life.
                        MemoryStream imageStream = new MemoryStream();
                        using (Stream inputStream = compressedFile.GetInputStream(entry))
                            inputStream.CopyTo(imageStream);
                        imageStream.Position = 0;
                        imageItem.FullImage = Image.FromStream(imageStream);
                        return true;
                    }
                }
            }
            catch (Exception exception)
            {
				// Any read or decode failure, such as a corrupt entry or an unsupported image
				// format, is logged and reported as false.
				CrystalLogger.LogException("CrystalMemoryZipCollector LoadImage", exception);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Builds a four-line tooltip (name, short date, type, size) and also stores the format and
        /// size strings on the item.
        /// </summary>
        protected virtual void SetToolTipText(ref CrystalImageItem theImage, ZipEntry entry)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(theImage.ImageName);
            builder.Append("\n");
            builder.Append(entry.DateTime.ToShortDateString());
            builder.Append("\nType: ");
            string fileExtension = CrystalTools.GetFileExtension(entry.Name);
            if (fileExtension != string.Empty)
            {
                // Drops the first character of a non-empty extension. If GetFileExtension returns
                // ".jpg", the format becomes "JPG" and the tooltip line reads "Type: JPG Image".
                fileExtension = fileExtension.Remove(0, 1);
            }
            theImage.ImageFormatString = fileExtension.ToUpper();
            builder.Append(theImage.ImageFormatString);
            builder.Append(" Image");
            builder.Append("\nSize: ");
            theImage.ImageSize = CrystalTools.FormatFileSizeString(entry.Size);
            builder.Append(theImage.ImageSize);
            theImage.ToolTipText = builder.ToString();
        }

        protected virtual void SetImageAttributes(ref CrystalImageItem theImage, ZipEntry entry)
        {
            // A zip entry holds only one timestamp, so it serves as both the write and the
            // creation time.
            theImage.LastWriteTime = entry.DateTime;
            theImage.CreationTime = entry.DateTime;
            this.SetImageFormat(ref theImage, CrystalTools.GetFileExtension(entry.Name));
        }

        public override bool CollectImages()
        {
            // The archive path must be set and must exist before anything is cleared, so a bad
            // path leaves the current items in place.
            if (CompressedFileName == null ||
                CompressedFileName == String.Empty ||
                !File.Exists(CompressedFileName))
                return false;

            if (GridViewList == null)
                return false;

            // Old items are purged before the new model replaces them.
            this.PurgeImages();

            _gridModel = new CrystalImageGridModel();
            _gridModel.View = GridViewList[0];

            _zipFile = null;
            try
            {
                _zipFile = (ZipFile)CompressedFile;

                List<CrystalImageItem> imageList = new List<CrystalImageItem>();

                foreach (ZipEntry entry in _zipFile)
                {
                    // Directory entries and names starting with '.' are skipped, and so are
                    // entries that IsFileImage rejects.
                    if (entry.IsDirectory)
                        continue;
                    if (entry.Name.Length > 0 &&
                        entry.Name[0] == '.')
                        continue;
                    
                    if (CrystalTools.IsFileImage(entry.Name))
                    {
                        CrystalImageItem item = CreateCrystalImage();
                        item.ImageLocation = this.ImageLocation;
                        item.ImageName = entry.Name;
                        // LoadImage depends on this stored entry to find the picture again.
                        item.Tag = entry;
                        SetToolTipText(ref item, entry);
                        SetImageAttributes(ref item, entry);
                        if (GridViewList != null)
                        {
                            item.BorderColor = GridViewList[0].CellBorderColor;
                        }
                        Thumbnailer.AdjustThumbLocation(item);
                        imageList.Add(item);
                    }
                }

                _gridModel.AddList(imageList);
                this.SortCrystalList(CrystalSortType.ImageName, true, imageList);
            }
            catch (Exception ex)
            {
				// On any failure during enumeration the method returns before the grid is
				// calculated and before a thumbnail thread starts.
				CrystalLogger.LogException("CrystalMemoryZipCollector CollectImages", ex);    
                return false;
            }

            this._gridModel.CalculateVirtualGrid();

            // The previous thumbnail thread is stopped first, so only one thread fills thumbnails
            // at a time.
            KillCollectionThread();
            _collectThread = new Thread(new ThreadStart(CollectThumbnailImages));
            // The new thread copies the caller's cultures, so text it formats matches the UI
            // thread.
            _collectThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            _collectThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            _collectThread.Start();

            UpdateResizeVirtualGrid();

            return true;
        }
    }
}
