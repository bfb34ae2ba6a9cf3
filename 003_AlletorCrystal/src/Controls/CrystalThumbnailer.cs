/*
 * Builds, caches and reloads thumbnail images on disk. A cached file counts as current only when
 * its last-write time equals the source image's time. Store sets that time after saving, and
 * Exists checks it before Load reads the file. AdjustThumbLocation gives each image a thumbnail
 * folder under ThumbLocationRoot, keyed by the image's own folder, and GetThumbFullPath names the
 * file within it. Generate draws the scaled copy that callers pass to Store, and errors throughout
 * are logged and turned into null or false rather than thrown.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Alletor.Crystal.Tools;

namespace Alletor.Crystal.Controls
{
    public class CrystalThumbnailer : ICrystalThumbnailer
    {
        string _thumbLocationRoot;
        
		public string ThumbLocationRoot
		{
			get { return _thumbLocationRoot; }
			set { _thumbLocationRoot = value; }
		}

        /// <summary>
        /// UseFileStream picks how Load reads the file: into a memory stream that the image keeps,
        /// leaving the file closed, or through Image.FromFile, which keeps the file open for as long
        /// as the image lives.
        /// </summary>
        private bool _useFileStream = true;
        public bool UseFileStream
        {
            get { return _useFileStream;  }
            set { _useFileStream = value;  }
        }

        public virtual Image Load(string thumbFullPath, DateTime lastWriteTime)
        {
            try
            {
                // A missing or stale thumbnail gives null, as does any exception, so null tells
                // the caller to regenerate.
                if (this.Exists(thumbFullPath, lastWriteTime))
                {
                    Image image = null;
                    if (UseFileStream)
                    {
                        MemoryStream stream = new MemoryStream(File.ReadAllBytes(thumbFullPath));
                        image = Image.FromStream(stream);
                    }
                    else
                    {
                        image = Image.FromFile(thumbFullPath);
                    }

                    if (image != null)
                    {
                        return image;
                    }
                }
            }
            catch (System.BadImageFormatException badImageFormatEx)
            {
                CrystalLogger.LogException("CrystalThumbnailer Load", badImageFormatEx);
            }
            catch (System.IO.FileNotFoundException fileNotFoundEx)
            {
                CrystalLogger.LogException("CrystalThumbnailer Load", fileNotFoundEx);
            }
            catch ( System.IO.PathTooLongException pathTooLongEx )
            {
                CrystalLogger.LogException("CrystalThumbnailer Load", pathTooLongEx);
            }
            catch ( System.TimeoutException timeOutEx )
            {
                CrystalLogger.LogException("CrystalThumbnailer Load", timeOutEx);
            }
            catch ( System.IO.IOException ioEx )
            {
                CrystalLogger.LogException("CrystalThumbnailer Load", ioEx);
            }
			catch( System.OutOfMemoryException outOfMemEx )
			{
				CrystalLogger.LogException("CrystalThumbnailer Load", outOfMemEx);
            }
            catch (Exception e)
            {
                CrystalLogger.LogException("CrystalThumbnailer Load", e);
            }
            return null;
        }

        public virtual void Store( string thumbFullPath, Image thumbImage, DateTime lastWriteTime,
            ImageFormat imageFormat)
        {
			try
			{
				// The old file is deleted first, so a null image still clears a stale thumbnail.
				this.Remove( thumbFullPath );

				if( thumbImage == null )
				{
					return;
				}
				thumbImage.Save( thumbFullPath, imageFormat );

				// Stamping the thumbnail with the source's time T, not the save time, is what lets
				// Exists match it against T later.
				File.SetLastWriteTime( thumbFullPath, lastWriteTime );
			}
            catch( System.IO.PathTooLongException pathTooLongEx )
            {
                CrystalLogger.LogException("CrystalThumbnailer Store", pathTooLongEx);
            }
            catch ( System.TimeoutException timeOutEx)
            {
                CrystalLogger.LogException("CrystalThumbnailer Store", timeOutEx);
            }
            catch ( System.IO.IOException ioEx )
            {
                CrystalLogger.LogException("CrystalThumbnailer Store", ioEx);
            }
			catch( System.OutOfMemoryException outOfMemEx )
			{
                CrystalLogger.LogException("CrystalThumbnailer Store", outOfMemEx);
            }
			catch (Exception e)
			{
                CrystalLogger.LogException("CrystalThumbnailer Store", e);
            }
        }
        
		protected static bool ThumbNailCallBack()
		{
			// Don't do aborts
			return false;
		}

		public virtual Image Generate( Image fullImage, Size thumbSize )
		{
			if( fullImage == null )
			{
				return null;
			}

			int nWidth = 0;
			int  nHeight = 0;
			// GetImageRatio fills nWidth and nHeight from the target and source sizes; if either
			// comes back as zero, the Bitmap constructor throws, which is logged and gives null.
			CrystalTools.GetImageRatio( thumbSize.Width, thumbSize.Height , fullImage.Width , fullImage.Height , ref nWidth, ref nHeight );

            try
            { 
			    // The caller owns the returned bitmap and must dispose it; fullImage is only read.
			    Bitmap thumb = new Bitmap( nWidth, nHeight, PixelFormat.Format32bppArgb );
			    using( Graphics gr = Graphics.FromImage( thumb ) )
			    {
				    gr.InterpolationMode = InterpolationMode.HighQualityBicubic;
				    gr.SmoothingMode = SmoothingMode.HighQuality;
				    gr.PixelOffsetMode = PixelOffsetMode.HighQuality;
				    gr.CompositingQuality = CompositingQuality.HighQuality;

				    gr.DrawImage( fullImage, 0, 0, nWidth, nHeight );
				}

				return thumb;
            }
			catch (Exception e)
			{
                CrystalLogger.LogException("CrystalThumbnailer Generate", e);
			}
			return null;
		}

		public virtual bool Remove( string thumbFullPath )
        {
            try
            {
                // A missing file counts as removed; only an exception gives false.
                if( File.Exists( thumbFullPath ) )
                {
                    File.Delete( thumbFullPath );
                }

                return true;
            }
            catch( System.IO.PathTooLongException pathTooLongEx )
            {
                CrystalLogger.LogException("CrystalThumbnailer Remove", pathTooLongEx);
            }
            catch ( System.TimeoutException timeOutEx )
            {
                CrystalLogger.LogException("CrystalThumbnailer Remove", timeOutEx);
            }
			catch (Exception e)
			{
                CrystalLogger.LogException("CrystalThumbnailer Remove", e);
            }

            return false;
        }

		/// <summary>
		/// Only equality (to the microsecond) counts, so a thumbnail whose time differs in either direction from
		/// lastWriteTime is stale; a missing file or any exception gives false.
		/// </summary>
		public virtual bool Exists( string thumbFullPath, DateTime lastWriteTime )
        {
            try
            {				
                // If the name exists in the Cache then we assume it is the source of the thumbNail
                if( File.Exists( thumbFullPath ) )
                {
                    // If the thumbnail is newer than the cache entry they are the same!
                    // Equal to the microsecond: Mono stamps files no finer than that.
                    return Math.Abs( ( lastWriteTime - System.IO.File.GetLastWriteTime( thumbFullPath ) ).Ticks ) < 10;
                }
            }
            catch ( System.IO.FileNotFoundException fileNotFoundEx )
            {
                CrystalLogger.LogException("CrystalThumbnailer Exists", fileNotFoundEx);
            }
            catch( System.IO.PathTooLongException pathTooLongEx )
            {
                CrystalLogger.LogException("CrystalThumbnailer Exists", pathTooLongEx);
            }
            catch ( System.TimeoutException timeOutEx )
            {
                CrystalLogger.LogException("CrystalThumbnailer Exists", timeOutEx);
            }
			catch (Exception e)
			{
                CrystalLogger.LogException("CrystalThumbnailer Exists", e);
            }

            return false;
        }

		/// <summary>
		/// Images in one folder share one thumbnail folder: ThumbLocationRoot plus the hash of the
		/// lowercased ImageLocation, e.g. root/-4711 for a hash of -4711. The folder is created
		/// when absent.
		/// </summary>
		public virtual void AdjustThumbLocation(CrystalImageItem imageItem)
		{
			// Calculate the destination thumb location folder
			string imageDirectoryPath = imageItem.ImageLocation;
			String lowercaseData = imageDirectoryPath.ToLower();
			int imageHash = lowercaseData.GetHashCode();
        
			System.Text.StringBuilder location = new System.Text.StringBuilder(ThumbLocationRoot);
			location.Append(Path.DirectorySeparatorChar);
			location.Append( imageHash.ToString() );
			imageItem.ThumbLocation = location.ToString();

			if( !Directory.Exists( imageItem.ThumbLocation ) )
			{
				Directory.CreateDirectory( imageItem.ThumbLocation );
			}
		}

		public virtual string GetThumbFullPath( CrystalImageItem imageItem )
		{
			// Needs a non-empty ImageLocation and ImageName, else null; the name is built from the
			// item's ImageRect size and ImageFormat.
			if( imageItem.ImageLocation.Length > 0 && imageItem.ImageName.Length > 0 )
			{
				return CrystalTools.GetThumbnailName(imageItem.ImageName, imageItem.ThumbLocation, imageItem.ImageRect.Size, imageItem.ImageFormat);
			}
			return null;
		}

		public virtual string GetThumbFullPath( string imageName, string thumbLocation, Size thumbSize, ImageFormat imageFormat )
		{
			// Same as the item overload, but it takes the parts directly and checks thumbLocation
			// instead of the image folder; a null string throws rather than returning null.
			if( thumbLocation.Length > 0 && imageName.Length > 0 )
			{
				return CrystalTools.GetThumbnailName(imageName, thumbLocation, thumbSize, imageFormat);
			}
			return null;
		}

    }
}
