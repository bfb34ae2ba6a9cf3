/*
 * Adds a comic-page mode to the slideshow picture control, active when ImageSizeMode is CDisplay.
 * In that mode SetLayout sizes the page through CDisplayMode. It also restarts a page-number
 * caption, which a one-second timer hides after about six seconds, and resets a wheel counter.
 * Repeated wheel turns past the top or bottom of the scroll range become Left or Right key
 * navigation. ProcessKeyInController then sets the scroll position to the bottom or top of the new
 * page. Scrolling, wheel use and command keys clear the caption flag, so the next paint leaves the
 * caption out.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Alletor.Crystal.Tools;

namespace Alletor.Crystal.Controls
{
	[System.ComponentModel.DesignerCategory("code")]
	[System.ComponentModel.ToolboxItem(true)]
	[ToolboxBitmap(typeof(resfinder), "CrystalToolkit.Resources.pictureshowicon.png")]
	public class CrystalComicShow : CrystalPictureShow
	{
		private CDisplayOptions _cdisplayOptions = new CDisplayOptions();
		/// <summary>
		/// Text drawn in the bottom-right corner; an empty string turns the caption off entirely.
		/// </summary>
		private string _pageNumberCaption = string.Empty;

		/// <summary>
		/// Set by ActivatePageCaption and cleared by the timer or by any scroll, wheel or command
		/// key; only DrawPageNumberCaption reads it.
		/// </summary>
		private bool _showPageCaption = true;
		/// <summary>
		/// Timer ticks counted since the caption was last activated.
		/// </summary>
		private int _timerPageDisplayCounter;
		/// <summary>
		/// Wheel events at a scroll edge since the last CDisplay layout; up and down share this one
		/// counter.
		/// </summary>
		private int _wheelScrollCounter;

		/// <summary>
		/// Compared with the counter's value before its increment, so the sixth edge wheel event
		/// after a layout is the first that turns the page.
		/// </summary>
		private const int _wheelScrollThreshold = 4;

		private readonly Timer _timerWipeCaption = new Timer();

		public CrystalComicShow()
		{
			_timerWipeCaption.Tick += new EventHandler(_timerWipeCaption_Tick);
			_timerWipeCaption.Enabled = false;
		}

		private void _timerWipeCaption_Tick(object sender, System.EventArgs e)
		{
			_timerPageDisplayCounter++;
			// With the 1000 ms interval set in ActivatePageCaption, the caption is hidden on the
			// sixth tick, about six seconds after activation.
			if (_timerPageDisplayCounter > 5)
			{
				_timerWipeCaption.Enabled = false;
				_showPageCaption = false;
				Invalidate();
			}
		}

		protected void ActivatePageCaption()
		{
			_showPageCaption = true;
			// Resetting the count gives each new layout the full display time, even if the timer
			// was already running.
			_timerPageDisplayCounter = 0;
			_timerWipeCaption.Interval = 1000;
			_timerWipeCaption.Enabled = true;
		}

		public bool IsCDisplay()
		{
			return (ImageSizeMode == SizeMode.CDisplay);
		}


		public string PageNumberCaption
		{
			get { return _pageNumberCaption; }
			set { _pageNumberCaption = value; }
		}

		public CDisplayOptions ComicBookDisplayOptions
		{
			get { return _cdisplayOptions; }
			set { _cdisplayOptions = value; }
		}

		/// <summary>
		/// Changes the caller's display info through ref, so SetLayout can pass _mainImageInfo
		/// directly. With FitWidth, the control's Width is the width bound passed to
		/// CrystalTools.GetImageRatio; otherwise the image's own size is.
		/// </summary>
		protected void CDisplayMode(ref CrystalImageDisplayInfo imageDisplayInfo)
		{
			if (Image == null)
			{
				return;
			}

			int newRectWidth = 0;
			int newRectHeight = 0;
			if (_cdisplayOptions.FitWidth)
			{
				CrystalTools.GetImageRatio(Width, imageDisplayInfo.DisplayImage.Height,
						   imageDisplayInfo.DisplayImage.Width, imageDisplayInfo.DisplayImage.Height, ref newRectWidth, ref newRectHeight);
			}
			else
			{
				CrystalTools.GetImageRatio(imageDisplayInfo.DisplayImage.Width, imageDisplayInfo.DisplayImage.Height,
						   imageDisplayInfo.DisplayImage.Width, imageDisplayInfo.DisplayImage.Height, ref newRectWidth, ref newRectHeight);
			}
			imageDisplayInfo.imageRect.Size = new Size(newRectWidth, newRectHeight);
			float zoomScale;
			float largeMetric = imageDisplayInfo.DisplayImage.Width;
			float smallMetric = imageDisplayInfo.imageRect.Width;
			// Example: a 2000-pixel-wide page laid out 1000 wide gives 0.5; a 600-pixel page laid
			// out 900 wide gives 1.5, which is clamped to 1.
			zoomScale = smallMetric / largeMetric;
			if (zoomScale > 1)
			{
				zoomScale = 1;
			}
			imageDisplayInfo.zoomScale = zoomScale;

			// little hack to make sure the highlighter keeps transistioning from page to page in exactly the
			// right places
			AutoScroll = true;
		}

		public override void SetLayout()
		{
			if (Image != null && IsCDisplay())
			{
				// _zoom is copied from the newly computed zoomScale before the centering and
				// scale-factor calls run.
				CDisplayMode(ref _mainImageInfo);
				_zoom = _mainImageInfo.zoomScale;
				CalcCenterImage(ref _mainImageInfo);
				UpdateScaleFactor(_mainImageInfo);

				// for the page number caption
				ActivatePageCaption();
				// A new page starts the edge count again, so the next page turn needs another run
				// of edge wheel events.
				_wheelScrollCounter = 0;
				Invalidate();
			}
			else
			{
				base.SetLayout();
			}
		}

		protected virtual void DrawPageNumberCaption(Graphics gfx)
		{
			if (_mainImageInfo.DisplayImage == null)
			{
				return;
			}

			// Nothing is drawn when no page is loaded, when the caption text is empty, or after
			// the display timer has expired.
			if (PageNumberCaption == String.Empty || !_showPageCaption)
			{
				return;
			}

			int ccWidth = 50;

			// A 50-pixel square anchored to the bottom-right corner of the client area.
			int ccX = ClientRectangle.Width - ccWidth;
			int ccY = ClientRectangle.Height - ccWidth;
			Rectangle ccRect = new Rectangle(ccX, ccY, ccWidth, ccWidth);

			Color caption = Color2;
			// The text colour is the inverse of the page pixel at the box's top-left coordinates,
			// read from a copy of the display image; when those coordinates fall outside the
			// image, Color2 is inverted instead.
			Bitmap target = new Bitmap(_mainImageInfo.DisplayImage);
			if (ccX < _mainImageInfo.DisplayImage.Width && ccY < _mainImageInfo.DisplayImage.Height)
			{
				caption = target.GetPixel(ccX, ccY);
			}
			target.Dispose();
			Color inverseCaption = CrystalTools.InvertColor(caption);

			StringFormatFlags sysFormatFlags = StringFormatFlags.NoWrap;
			StringFormat s = new StringFormat(sysFormatFlags);
			s.Alignment = StringAlignment.Center;
			s.Trimming = StringTrimming.EllipsisCharacter;
			FontFamily ff = new FontFamily("Arial");
			Font f = new Font(ff, 11, FontStyle.Bold);
			Brush fBrush = new SolidBrush(inverseCaption);
			// Dropping the image transform keeps the caption in client coordinates, whatever the
			// zoom and scroll.
			gfx.ResetTransform();
			gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
			gfx.DrawString(PageNumberCaption, f, fBrush, ccRect, s);
			fBrush.Dispose();
			f.Dispose();
			ff.Dispose();
			s.Dispose();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				base.OnPaint(e);

				// The caption is skipped while a transition animates. Any painting exception ends
				// the slideshow, is shown in a message box and is logged.
				if (!InSlideShowMode())
				{
					DrawPageNumberCaption(e.Graphics);
				}
			}
			catch (Exception ex)
			{
				EndSlideShow();
				MessageBox.Show(ex.Message, "CDisplay-Mode Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				CrystalLogger.LogException("CrystalComicShow OnPaint", ex);
			}
		}

		protected override void OnScroll(ScrollEventArgs se)
		{
			_showPageCaption = false;
			base.OnScroll(se);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			_showPageCaption = false;
			base.OnMouseWheel(e);
			if (!IsCDisplay())
			{
				return;
			}
			// A page turns only when the wheel pushes past an edge: downward when the scroll value
			// is already within one large change of Maximum, or upward at Minimum.
			bool down = (e.Delta < 0);
			bool up = (e.Delta > 0);
			if (down && (VerticalScroll.Value + VerticalScroll.LargeChange >= VerticalScroll.Maximum))
			{
				if (_wheelScrollCounter++ > _wheelScrollThreshold)
				{
					ProcessKeyInController(Keys.Right);
				}
			}
			if (up && (VerticalScroll.Value <= VerticalScroll.Minimum))
			{
				if (_wheelScrollCounter++ > _wheelScrollThreshold)
				{
					ProcessKeyInController(Keys.Left);
				}
			}
		}

		// account for the nature of comics, where a page of images might need to be covered
		protected override int GetHorizChange()
		{
			return HorizontalScroll.SmallChange*10;
		}

		protected override int GetVertChange()
		{
			return VerticalScroll.SmallChange*10;
		}


		protected override void ProcessKeyInController(Keys keyData)
		{
			if (IsCDisplay())
			{
				// kills any invalidates on paints happening .. not elegent. but so what, works.

				if (keyData == Keys.Right)
				{
					Image = null;
				}
				base.ProcessKeyInController(keyData);
				// up and down
				if (keyData == Keys.Left)
				{
					// Going back lands at the bottom of the previous page; going forward starts at
					// the top of the next.
					SetScrollPos( new Point(0, _mainImageInfo.imageRect.Height));
				}
				else if (keyData == Keys.Right)
				{
					SetScrollPos(new Point(0, 0));
				}
			}
			else
			{
				base.ProcessKeyInController(keyData);
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Any command key hides the caption before the base class handles navigation.
			_showPageCaption = false;
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}
}
