/*
 * Base of the collectors: it owns the grid model of the items a source holds, the views that show
 * them (AddView makes this the view's GridController), the thumbnailer and the thumbnail thread.
 * Subclasses override CollectImages and the Load members for their source. CollectThumbnailImages
 * runs on its own thread and raises ImageUpdated for each item whose thumbnail it found or made;
 * ImageUpdated and VirtualGridUpdated reach a view on its UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Alletor.Crystal.Tools;
using Dalralin.Utilities;

namespace Alletor.Crystal.Controls
{
	[ToolboxItem(false)]
	public class CrystalCollector
	{
		protected CrystalImageGridModel _gridModel = null;
		protected Thread _collectThread = null;
		private List<CrystalImageGridView> _gridViewList = null;
		private string _imageLocation = string.Empty;
		private ICrystalThumbnailer _thumbnailer;
		private volatile bool _thumbnailThreadRunning = false;
		private volatile bool _stopThumbnails = false;

		public event EventHandler ImageUpdated;
		public event EventHandler VirtualGridUpdated;

		public CrystalCollector()
		{
			CrystalThumbnailer thumbnailer = new CrystalThumbnailer();
			thumbnailer.ThumbLocationRoot = Path.Combine(Application.UserAppDataPath, "thumbs");
			_thumbnailer = thumbnailer;
		}

		public CrystalImageGridModel GridModel { get { return _gridModel; } }
		/// <summary>The views shown by this collector; null until AddView.</summary>
		public List<CrystalImageGridView> GridViewList { get { return _gridViewList; } }
		public virtual string ImageLocation { get { return _imageLocation; } set { _imageLocation = value; } }
		public ICrystalThumbnailer Thumbnailer { get { return _thumbnailer; } set { _thumbnailer = value; } }
		public bool ThumbnailThreadRunning { get { return _thumbnailThreadRunning; } }

		public virtual void AddView(CrystalImageGridView view)
		{
			if (_gridViewList == null)
				_gridViewList = new List<CrystalImageGridView>();
			if (!_gridViewList.Contains(view))
				_gridViewList.Add(view);
			view.GridController = this;
		}

		public virtual CrystalImageItem CreateCrystalImage()
		{
			return new CrystalImageItem();
		}

		public virtual Image LoadImage(string imageFullPath) { return null; }
		public virtual bool LoadImage(ref CrystalImageItem imageItem) { return false; }
		public virtual bool CollectImages() { return false; }
		public virtual bool CollectImages(CrystalGroupItem groupItem) { return false; }

		/// <summary>The item's thumbnail, from the cache or else made from its full image.</summary>
		public virtual bool LoadThumbnailImage(ref CrystalImageItem imageItem)
		{
			return CollectThumbnailImage(ref imageItem, false);
		}

		/// <summary>
		/// Sets the item's thumbnail, sized to its ImageRect: the cached one when current, else one made
		/// from the full image (which is let go again) and stored in the cache.
		/// </summary>
		public virtual bool CollectThumbnailImage(ref CrystalImageItem crystalImage, bool overwriteExisting)
		{
			if (crystalImage == null || crystalImage is CrystalGroupItem || crystalImage.ImageRect.Width < 1 || crystalImage.ImageRect.Height < 1)
				return false;
			if (crystalImage.ThumbnailImage != null && !overwriteExisting)
				return true;
			string thumbPath = Thumbnailer.GetThumbFullPath(crystalImage);
			Image thumb = overwriteExisting ? null : Thumbnailer.Load(thumbPath, crystalImage.LastWriteTime);
			if (thumb == null && LoadImage(ref crystalImage))
			{
				Image fullImage = crystalImage.FullImage;
				crystalImage.FullImage = null;
				thumb = Thumbnailer.Generate(fullImage, crystalImage.ImageRect.Size);
				if (thumb != null && thumbPath != null)
					Thumbnailer.Store(thumbPath, thumb, crystalImage.LastWriteTime, crystalImage.ImageFormat);
				fullImage.Dispose();
			}
			if (thumb == null)
				return false;
			crystalImage.ThumbnailImage = thumb;
			return true;
		}

		/// <summary>Runs on the thumbnail thread: collects each item's thumbnail and raises ImageUpdated.</summary>
		protected virtual void CollectThumbnailImages()
		{
			_thumbnailThreadRunning = true;
			try
			{
				CrystalImageGridModel model = _gridModel;
				for (int i = 0; model != null && i < model.Count && !_stopThumbnails; i++)
				{
					CrystalImageItem item = model[i];
					if (item.ThumbnailImage == null && CollectThumbnailImage(ref item, false))
						RaiseOnViewThread(ImageUpdated, new CrystalImageUpdateEventArgs(item));
				}
			}
			catch (ThreadAbortException)
			{
			}
			catch (Exception e)
			{
				CrystalLogger.LogException("CrystalCollector CollectThumbnailImages", e);
			}
			finally
			{
				_thumbnailThreadRunning = false;
			}
		}

		protected void StartThumbnailThread()
		{
			KillCollectionThread();
			_collectThread = new Thread(new ThreadStart(CollectThumbnailImages));
			_collectThread.IsBackground = true;
			_thumbnailThreadRunning = true;
			_collectThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
			_collectThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
			_collectThread.Start();
		}

		public virtual void KillCollectionThread()
		{
			Thread thread = _collectThread;
			_collectThread = null;
			if (thread != null && thread != Thread.CurrentThread)
			{
				_stopThumbnails = true;
				if (!thread.Join(2000))
					thread.Abort();
				_stopThumbnails = false;
			}
			_thumbnailThreadRunning = false;
		}

		/// <summary>Stops the thumbnail thread and lets go of every item and its images.</summary>
		public virtual void PurgeImages()
		{
			KillCollectionThread();
			if (_gridModel == null)
				return;
			for (int i = 0; i < _gridModel.Count; i++)
			{
				CrystalImageItem item = _gridModel[i];
				if (!(item is CrystalGroupItem) && item.FullImage != null)
					item.FullImage.Dispose();
				if (item.ThumbnailImage != null)
					item.ThumbnailImage.Dispose();
				if (item.OptThumbnailImage != null)
					item.OptThumbnailImage.Dispose();
				item.FullImage = item.ThumbnailImage = item.OptThumbnailImage = null;
			}
			_gridModel.Clear();
		}

		/// <summary>Tells the views, on their UI thread, that the virtual grid changed.</summary>
		protected virtual void UpdateResizeVirtualGrid()
		{
			RaiseOnViewThread(VirtualGridUpdated, EventArgs.Empty);
		}

		private void RaiseOnViewThread(EventHandler handler, EventArgs e)
		{
			if (handler == null)
				return;
			foreach (EventHandler d in handler.GetInvocationList())
			{
				Control control = d.Target as Control;
				if (control != null && control.InvokeRequired)
				{
					if (control.IsHandleCreated && !control.IsDisposed)
						control.BeginInvoke(d, this, e);
				}
				else
					d(this, e);
			}
		}

		public virtual void ApplyBorderColor(Color borderColor)
		{
			for (int i = 0; _gridModel != null && i < _gridModel.Count; i++)
				_gridModel[i].BorderColor = borderColor;
		}

		/// <summary>The item's thumbnail scaled to its present ImageRect, made once and kept until cleared.</summary>
		public virtual Image GetOptimizedThumbnailImage(ref CrystalImageItem crystalImage)
		{
			if (crystalImage.OptThumbnailImage == null && crystalImage.ThumbnailImage != null &&
				crystalImage.ImageRect.Width > 0 && crystalImage.ImageRect.Height > 0)
				crystalImage.OptThumbnailImage = Thumbnailer.Generate(crystalImage.ThumbnailImage, crystalImage.ImageRect.Size);
			return crystalImage.OptThumbnailImage;
		}

		public virtual void ClearOptimizedThumbnailImages()
		{
			for (int i = 0; _gridModel != null && i < _gridModel.Count; i++)
			{
				CrystalImageItem item = _gridModel[i];
				if (item.OptThumbnailImage != null)
					item.OptThumbnailImage.Dispose();
				item.OptThumbnailImage = null;
			}
		}

		/// <summary>Sets the item's format from a file extension such as ".png"; others leave it.</summary>
		protected virtual void SetImageFormat(ref CrystalImageItem theImage, string extension)
		{
			switch ((extension ?? string.Empty).ToLowerInvariant())
			{
				case ".jpg": case ".jpeg": case ".jpe": theImage.ImageFormat = ImageFormat.Jpeg; break;
				case ".png": theImage.ImageFormat = ImageFormat.Png; break;
				case ".gif": theImage.ImageFormat = ImageFormat.Gif; break;
				case ".bmp": theImage.ImageFormat = ImageFormat.Bmp; break;
				case ".tif": case ".tiff": theImage.ImageFormat = ImageFormat.Tiff; break;
			}
		}

		/// <summary>Sorts the list in place by the item property the sort type names.</summary>
		public virtual void SortCrystalList(CrystalSortType sortType, bool ascending, List<CrystalImageItem> imageList)
		{
			if (imageList == null || imageList.Count < 2)
				return;
			imageList.Sort(new DynamicComparer<CrystalImageItem>((ascending ? "" : "-") + sortType.ToString()));
		}
	}
}
