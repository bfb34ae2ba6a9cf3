using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Alletor.Crystal.Tools;

namespace Alletor.Crystal.Controls
{
	/// <summary>
	/// Shows one image on the gradient background. RatioStretch fits it to the control, ratio
	/// kept, without scrollbars; Scrollable shows it at its own size with scrollbars. Where it lands
	/// is _mainImageInfo.imageRect (screen pixels) and _zoom the scale it is drawn at; the image is
	/// drawn under a matrix that scales by _zoom and follows the scroll position.
	/// </summary>
	[DesignerCategory("code")]
	[ToolboxItem(false)]
	public class CrystalPictureBox : CrystalGradientControl
	{
		protected CrystalImageDisplayInfo _mainImageInfo = new CrystalImageDisplayInfo();
		protected float _zoom = 1.0f;
		private SizeMode _sizeMode = SizeMode.RatioStretch;
		private readonly ToolTip _toolTip = new ToolTip();

		public CrystalPictureBox()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
		}

		[Browsable(false)]
		public Image Image
		{
			get { return _mainImageInfo.DisplayImage; }
			set { _mainImageInfo.DisplayImage = value; SetLayout(); }
		}

		public SizeMode ImageSizeMode
		{
			get { return _sizeMode; }
			set { _sizeMode = value; SetLayout(); }
		}

		public bool IsRatioStretch()
		{
			return _sizeMode == SizeMode.RatioStretch;
		}

		/// <summary>Places the image for the size mode and the control's size, then repaints.</summary>
		public virtual void SetLayout()
		{
			if (Image == null)
			{
				AutoScrollMinSize = Size.Empty;
				Invalidate();
				return;
			}
			if (IsRatioStretch())
				RatioStretch(ref _mainImageInfo);
			else
				Scrollable(ref _mainImageInfo);
			_zoom = _mainImageInfo.zoomScale;
			CalcCenterImage(ref _mainImageInfo);
			UpdateScaleFactor(_mainImageInfo);
			Invalidate();
		}

		/// <summary>Fits the image into the client area, ratio kept, enlarging small ones.</summary>
		protected virtual void RatioStretch(ref CrystalImageDisplayInfo info)
		{
			int width = 0, height = 0;
			CrystalTools.GetImageRatio(ClientSize.Width, ClientSize.Height, info.DisplayImage.Width, info.DisplayImage.Height, ref width, ref height);
			info.imageRect.Size = new Size(width, height);
			info.zoomScale = width > 0 ? (float)width / info.DisplayImage.Width : 1.0f;
		}

		/// <summary>The image at its own size.</summary>
		protected virtual void Scrollable(ref CrystalImageDisplayInfo info)
		{
			info.imageRect.Size = info.DisplayImage.Size;
			info.zoomScale = 1.0f;
		}

		/// <summary>Centres the image where it is smaller than the client area, else puts it at the edge.</summary>
		protected virtual void CalcCenterImage(ref CrystalImageDisplayInfo info)
		{
			info.imageRect.X = Math.Max(0, (ClientSize.Width - info.imageRect.Width) / 2);
			info.imageRect.Y = Math.Max(0, (ClientSize.Height - info.imageRect.Height) / 2);
		}

		/// <summary>Sets the scrolling area: none when stretched, else the shown image's size.</summary>
		protected virtual void UpdateScaleFactor(CrystalImageDisplayInfo info)
		{
			AutoScroll = !IsRatioStretch();
			AutoScrollMinSize = IsRatioStretch() ? Size.Empty : info.imageRect.Size;
		}

		protected virtual void SetupMainImageMatrix(Graphics gfx)
		{
			Matrix m = new Matrix(_zoom, 0, 0, _zoom, 0, 0);
			m.Translate(AutoScrollPosition.X / _zoom, AutoScrollPosition.Y / _zoom);
			gfx.Transform = m;
			gfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
		}

		/// <summary>A screen position in the image's own (unzoomed) units.</summary>
		protected virtual int GetAdjustedStartPosition(int startPos, float zoom)
		{
			return Convert.ToInt32(startPos / zoom);
		}

		protected virtual void PaintImage(Graphics gfx)
		{
			Image image = _mainImageInfo.DisplayImage;
			if (image == null)
				return;
			SetupMainImageMatrix(gfx);
			Rectangle rect = new Rectangle(GetAdjustedStartPosition(_mainImageInfo.imageRect.X, _zoom),
				GetAdjustedStartPosition(_mainImageInfo.imageRect.Y, _zoom), image.Width, image.Height);
			gfx.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel);
			gfx.ResetTransform();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			PaintImage(e.Graphics);
			base.OnPaint(e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			SetLayout();
		}

		/// <summary>Scrolls by change pixels, to the left when left is set, else to the right.</summary>
		public virtual void ScrollImageHoriz(int change, bool left)
		{
			SetScrollPos(new Point(-AutoScrollPosition.X + (left ? -change : change), -AutoScrollPosition.Y));
		}

		/// <summary>Scrolls by change pixels, down when down is set, else up.</summary>
		public virtual void ScrollImageVert(int change, bool down)
		{
			SetScrollPos(new Point(-AutoScrollPosition.X, -AutoScrollPosition.Y + (down ? change : -change)));
		}

		public virtual void SetScrollPos(Point position)
		{
			AutoScrollPosition = position;
			Invalidate();
		}

		protected override void OnScroll(ScrollEventArgs se)
		{
			base.OnScroll(se);
			Invalidate();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			Invalidate();
		}

		/// <summary>The tooltip shows the control's Text; it is off while a slideshow runs.</summary>
		public void HideTooltip()
		{
			_toolTip.Active = false;
		}

		public void ShowTooltip()
		{
			_toolTip.SetToolTip(this, Text);
			_toolTip.Active = true;
		}
	}
}
