/*
 * Adds a timed slideshow with animated transitions, and keyboard navigation, on top of the picture
 * box. Images come from a CrystalCollector's GridModel through GetNextImage, which reads item
 * _nextImageIndex and then advances it. ShowImage puts the incoming picture in _nextImageInfo and
 * starts a transition timer that raises _imageInterval from 1 to 255 in steps of 8; OnPaint uses
 * that value to draw a fade, spin, slide or iris. At 255 the incoming image replaces the main one,
 * and a second timer holds it for IntervalImageHold before ShowNextListItem fetches the next
 * image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Alletor.Crystal.Tools;

namespace Alletor.Crystal.Controls
{
	[System.ComponentModel.ToolboxItem(true)]
	[ToolboxBitmap(typeof(resfinder), "CrystalToolkit.Resources.pictureshowicon.png")]
	[System.ComponentModel.DesignerCategory("code")]
	public class CrystalPictureShow : CrystalPictureBox
	{
		/// <summary>
		/// Transition progress from 0 to 255, used by the paint effects as alpha, rotation, scale
		/// or offset.
		/// </summary>
		private int _imageInterval;
		/// <summary>
		/// The incoming image and its layout during a transition; SwapImage clears its image
		/// afterwards.
		/// </summary>
		private CrystalImageDisplayInfo _nextImageInfo = new CrystalImageDisplayInfo();
		private CrystalCollector _crystalImageCollector;

		/// <summary>
		/// Index of the next item GetNextImage will read, so during a slideshow it sits one past
		/// the image on screen. It is -1 when no slideshow runs, and only values above 0 count as
		/// traversing.
		/// </summary>
		private int _nextImageIndex = -1;
		private bool _slideshowPaused;
		private SlideShowEffect _currentSlideEffect;
		/// <summary>
		/// Direction for the Slide effect; it changes once per image.
		/// </summary>
		private SlideType _slideType;
		/// <summary>
		/// Random order used in shuffle mode; _shuffleListIndex is pre-incremented before each
		/// pick.
		/// </summary>
		private List<int> _shuffleList;
		private int _shuffleListIndex;

		private bool _useThumbnailer = true;
		private CrystalSlideShowOptions _slideShowOptions = new CrystalSlideShowOptions();

		/// <summary>
		/// Drives the transition animation; InSlideShowMode reports its Enabled flag.
		/// </summary>
		private Timer _timerSlide = new Timer();
		/// <summary>
		/// One-shot hold between the end of one transition and the fetch of the next image.
		/// </summary>
		private Timer _timerNextImage = new Timer();

		public CrystalPictureShow()
		{
			_timerSlide.Tick += new EventHandler(timerSlide_Tick);
			_timerSlide.Enabled = false;
			_timerNextImage.Tick += new EventHandler(slideshow_Tick);
			_timerNextImage.Enabled = false;
		}
		
		public event EventHandler FullScreenTerminated;
		public event EventHandler SlideShowTerminated;
		public event EventHandler KeystrokeNavigation;

		/// <summary>
		/// CrystalCollector-based class that allows the control to navigate through images.
		/// </summary>
		[System.ComponentModel.Description("CrystalCollector-based class that allows the control to navigate through images.")]
		[System.ComponentModel.Browsable(false)]
		public CrystalCollector CrystalImageCollector
		{
			get { return _crystalImageCollector; }
			set { _crystalImageCollector = value; }
		}


		public int ImageIndex
		{
			// The raw next-item index, not the index of the image on screen.
			get { return _nextImageIndex; }
			set { _nextImageIndex = value; }
		}
		
		public bool UseThumbnailer
		{
			get { return _useThumbnailer; }
			set { _useThumbnailer = value; }
		}
		
		public CrystalSlideShowOptions SlideShowOptions
		{
			get { return _slideShowOptions; }
			set { _slideShowOptions = value; }
		}
		
		// ************* PAINT METHODS ***************
		/// <summary>
		/// Fade-in effect.
		/// </summary>
		/// <param name="gfx"></param>
		protected virtual void PaintFadingImage(Graphics gfx)
		{
			if (_nextImageInfo.DisplayImage == null)
			{
				return;
			}
			
			// The main image is drawn at alpha (255 - _imageInterval)/255 and the incoming image
			// over it at _imageInterval/255; at 128, both come out at about 0.5.
			FadeMainImage(gfx);
			
			Matrix x = new Matrix(_nextImageInfo.zoomScale, 0, 0, _nextImageInfo.zoomScale, 0, 0);
			// Matrix.Translate prepends by default, so the scroll offsets are divided by a scale
			// factor to come out in screen pixels once the zoom is applied.
			x.Translate(AutoScrollPosition.X / _zoom, AutoScrollPosition.Y / _nextImageInfo.zoomScale);
			gfx.Transform = x;

			ImageAttributes imgAttrib = new ImageAttributes();
			ColorMatrix clrMatrix = new ColorMatrix();
			// Matrix33 is the alpha multiplier, and 0.003921569 is 1/255.
			clrMatrix.Matrix33 = _imageInterval * 0.003921569f;
			imgAttrib.SetColorMatrix(clrMatrix);
			
			Rectangle tmp = new Rectangle(GetAdjustedStartPosition(_nextImageInfo.imageRect.X, _nextImageInfo.zoomScale),
				GetAdjustedStartPosition(_nextImageInfo.imageRect.Y, _nextImageInfo.zoomScale), 
				_nextImageInfo.DisplayImage.Width, _nextImageInfo.DisplayImage.Height);

			gfx.DrawImage(_nextImageInfo.DisplayImage, tmp, 0, 0, _nextImageInfo.DisplayImage.Width,
				_nextImageInfo.DisplayImage.Height, GraphicsUnit.Pixel, imgAttrib);
			imgAttrib.Dispose();
			x.Dispose();
		}
		
		/// <summary>
		/// Cyclonic spin.
		/// </summary>
		/// <param name="gfx"></param>
		protected virtual void PaintSpinImage(Graphics gfx)
		{
			if (_nextImageInfo.DisplayImage == null)
			{
				return;
			}
			// The outgoing image is drawn only during the first part of the spin, while progress
			// is below 100.
			if (_imageInterval < 100)
			{
				FadeMainImage(gfx);
			}

			// angle of rotation
			float rotationAngle = (360 * _imageInterval / 255);

			// Center of screen
			float centerX = this.Width / 2;
			float centerY = this.Height / 2;

			// Set Zooming factor.
			float scaleFactor = (_imageInterval * 0.003921569f);
			// Keeps the scale from reaching zero, which would give a degenerate transform.
			if (scaleFactor <= 0)
			{
				scaleFactor = 0.0001f;
			}

			// Create a transformation matrix.
			Matrix mtrx = new Matrix(scaleFactor, // x scale
				0,				// x shear
				0,				// y shear
				scaleFactor,	// y scale
				centerX,		// x translate
				centerY			// y translate
				);            

			// Rotate the image.
			mtrx.Rotate(rotationAngle, MatrixOrder.Prepend);
            
			// Assign the transformation matrix to the graphics object.
			gfx.Transform = mtrx;

			// The rectangle is centred on the origin, so with the rotation prepended the picture
			// spins about its own centre, and the translation places that centre at the control's
			// centre.
			gfx.DrawImage(_nextImageInfo.DisplayImage, 
				new Rectangle((-_nextImageInfo.DisplayImage.Width / 2),
				(-_nextImageInfo.DisplayImage.Height / 2),
				_nextImageInfo.DisplayImage.Width,
				_nextImageInfo.DisplayImage.Height),
				0,0,
				_nextImageInfo.DisplayImage.Width,
				_nextImageInfo.DisplayImage.Height,
				GraphicsUnit.Pixel
				);
			mtrx.Dispose();
		}
		
		/// <summary>
		/// Slide effect type.
		/// </summary>
		/// <param name="gfx"></param>
		protected virtual void PaintSlideImage(Graphics gfx)
		{
			if (_nextImageInfo.DisplayImage == null)
			{
				return;
			}

			Matrix x;
			// This effect moves the incoming image in from one edge and does not call
			// FadeMainImage.
			switch (_slideType)
			{
				case SlideType.LeftSlide:
					// Example with a width of 800 and progress 128: 800*128/255 = 401, minus 800
					// gives -399, about halfway in from the left; at 255 the offset is 0.
					x = new Matrix(1, 0, 0, 1, (this.Width * _imageInterval / 255) - this.Width, 0);
					break;
				case SlideType.RightSlide:
					// Starts a full width to the right at progress 0 and reaches 0 at 255.
					x = new Matrix(1, 0, 0, 1, (this.Width * (255 - _imageInterval) / 255), 0);
					break;
				case SlideType.TopSlide:
					x = new Matrix(1, 0, 0, 1, 0, (this.Height * _imageInterval / 255) - this.Height);
					break;
				// Covers BottomSlide and any other value.
				default: // Bottom Slide
					x = new Matrix(1, 0, 0, 1, 0, (this.Height * (255 - _imageInterval) / 255));
					break;
			}
			gfx.Transform = x;

			Rectangle tmp = new Rectangle(
				GetAdjustedStartPosition(_nextImageInfo.imageRect.X, _nextImageInfo.zoomScale),
				GetAdjustedStartPosition(_nextImageInfo.imageRect.Y, _nextImageInfo.zoomScale),
				_nextImageInfo.DisplayImage.Width,
				_nextImageInfo.DisplayImage.Height);
				
			gfx.DrawImage(_nextImageInfo.DisplayImage, tmp, 0, 0, _nextImageInfo.DisplayImage.Width, _nextImageInfo.DisplayImage.Height, GraphicsUnit.Pixel);
		}
		
		/// <summary>
		/// Iris effect.
		/// </summary>
		/// <param name="gfx"></param>
		protected virtual void PaintIrisImage(Graphics gfx)
		{
			if (_nextImageInfo.DisplayImage == null)
			{
				return;
			}
			if (_imageInterval < 100)
			{
				FadeMainImage(gfx);
			}
			GraphicsPath gp = new GraphicsPath();
			float scale = (_imageInterval / 255f);
			// The half-axes are the main image's size times 1.414 times progress. At 255 the
			// ellipse's half-width is about 1.414 times the main image's width.
			int width = Convert.ToInt32(_mainImageInfo.DisplayImage.Width*1.414f*scale);
			int height = Convert.ToInt32(_mainImageInfo.DisplayImage.Height*1.414f*scale);
			gp.AddEllipse(Convert.ToInt32(this.Width / 2 - width),
				Convert.ToInt32(this.Height / 2 - height),
				Convert.ToInt32(2 * width),
				Convert.ToInt32(2 * height));
			// Replace discards any earlier clip, so only the ellipse limits the incoming image.
			gfx.SetClip(gp, CombineMode.Replace);

			Rectangle tmp = new Rectangle(GetAdjustedStartPosition(_nextImageInfo.imageRect.X, _nextImageInfo.zoomScale),
				GetAdjustedStartPosition(_nextImageInfo.imageRect.Y, _nextImageInfo.zoomScale), 
				_nextImageInfo.DisplayImage.Width, _nextImageInfo.DisplayImage.Height);
				
			gfx.DrawImage(_nextImageInfo.DisplayImage, tmp, 0, 0, _nextImageInfo.DisplayImage.Width, _nextImageInfo.DisplayImage.Height, GraphicsUnit.Pixel);
			gp.Dispose();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				// Effects are drawn only while the transition timer runs and an incoming image
				// exists; otherwise the picture box paints as usual.
				if (InSlideShowMode() && _nextImageInfo.DisplayImage != null)
				{
					if (_currentSlideEffect == SlideShowEffect.Fade)
					{
						PaintFadingImage(e.Graphics);
					}
					if (_currentSlideEffect == SlideShowEffect.Spin)
					{
						PaintSpinImage(e.Graphics);
					}
					if (_currentSlideEffect == SlideShowEffect.Slide)
					{
						PaintSlideImage(e.Graphics);
					}
					if (_currentSlideEffect == SlideShowEffect.Iris)
					{
						PaintIrisImage(e.Graphics);
					}
				}
				else
				{
					base.OnPaint(e);
				}
			}
			catch (Exception ex)
			{
				// A painting failure stops both timers through EndSlideShow, then is reported and
				// logged.
				EndSlideShow();
				MessageBox.Show(ex.Message, "Slideshow Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				CrystalLogger.LogException("CrystalPictureShow OnPaint", ex);
			}
		}

		// ************** PUBLIC METHODS ******************
		public bool InSlideShowMode()
		{
			// True only while a transition animates. During the hold between images it is false,
			// although the slideshow continues.
			return _timerSlide.Enabled;
		}


		/// <summary>
		/// OnPaint for main image during an animation.
		/// </summary>
		/// <param name="gfx"></param>
		protected virtual void FadeMainImage(Graphics gfx)
		{
			// Update the Transform property of the Graphics object.
			SetupMainImageMatrix(gfx);

			ImageAttributes imgAttrib = new ImageAttributes();
			ColorMatrix clrMatrix = new ColorMatrix();
			// The outgoing alpha is the complement of the incoming one; at progress 64 it is
			// 191/255, about 0.75.
			clrMatrix.Matrix33 = (255 - _imageInterval) * 0.003921569f;
			imgAttrib.SetColorMatrix(clrMatrix);
		
			Rectangle rect = new Rectangle(
				GetAdjustedStartPosition(_mainImageInfo.imageRect.X, _mainImageInfo.zoomScale),
				GetAdjustedStartPosition(_mainImageInfo.imageRect.Y, _mainImageInfo.zoomScale), 
				_mainImageInfo.DisplayImage.Width,
				_mainImageInfo.DisplayImage.Height);

			gfx.DrawImage(_mainImageInfo.DisplayImage, rect, 0,0, _mainImageInfo.DisplayImage.Width, _mainImageInfo.DisplayImage.Height, GraphicsUnit.Pixel, imgAttrib);
			imgAttrib.Dispose();
		}

		/// <summary>
		/// Interface for starting the slideshow.
		/// </summary>
		/// <param name="crystalCollector"></param>
		/// <param name="startIndex"></param>
		public void StartSlideShow(CrystalCollector crystalCollector, int startIndex)
		{
			// A null collector or model leaves the control unchanged.
			if (crystalCollector != null && crystalCollector.GridModel != null)
			{
				_crystalImageCollector = crystalCollector;
				StartSlideShow(startIndex);
			}
		}

		protected virtual void InitShuffle()
		{
			// The random order is rebuilt only in shuffle mode, but the position always restarts
			// at 0.
			if (SlideShowOptions.ShuffleMode)
			{
				_shuffleList = CrystalTools.GenerateRandomIntList(0, _crystalImageCollector.GridModel.Count);
			}
			_shuffleListIndex = 0;
		}
		
		/// <summary>
		/// Interface for starting the slideshow.
		/// </summary>
		/// <param name="startIndex"></param>
		public void StartSlideShow(int startIndex)
		{
			this.Focus();
			// The slideshow always runs in RatioStretch; Update flushes any pending repaint before
			// the first image.
			if ((ImageSizeMode != SizeMode.RatioStretch))
			{
				ImageSizeMode = SizeMode.RatioStretch;
				Update();
			}
			InitShuffle();
			if ((_crystalImageCollector != null) && _crystalImageCollector.GridModel != null)
			{
				_nextImageIndex = startIndex;
				_shuffleListIndex = 0;
				// Cycle starts with Fade, and AdvanceSlideEffect steps on from there.
				if (SlideShowOptions.SlideEffect == SlideShowEffect.Cycle)
				{
					_currentSlideEffect = SlideShowEffect.Fade;
				}
				else
				{
					_currentSlideEffect = SlideShowOptions.SlideEffect;
				}

				// The first image goes straight into the main slot, with no transition.
				_mainImageInfo.DisplayImage = GetNextImage();

				// no first image
				if (_mainImageInfo.DisplayImage == null)
				{
					return;
				}

				HideTooltip();

				// allow transitions
				SetLayout();
				Update();

				// Do slideshow
				AdvanceImage();
			}
		}

		public void EndSlideShow()
		{
			if (_crystalImageCollector == null || _crystalImageCollector.GridModel == null)
			{
				return;
			}
			
			_timerSlide.Enabled = false;
			_timerNextImage.Enabled = false;
			// GetNextImage leaves the index one past the image shown. Stepping back and clamping
			// to 0..Count-1 picks the current item for SlideShowTerminated.
			_nextImageIndex--;
			if (_nextImageIndex >= _crystalImageCollector.GridModel.Count)
			{
				// prev index out of bounds
				_nextImageIndex = _crystalImageCollector.GridModel.Count - 1;
			}
			if (_nextImageIndex < 0)
			{
				_nextImageIndex = 0;
			}

			if (SlideShowTerminated != null && _crystalImageCollector != null)
			{
				CrystalImageSelectEventArgs e = new CrystalImageSelectEventArgs(_crystalImageCollector.GridModel[_nextImageIndex]);
				// Call the client's event handling method.
				SlideShowTerminated(this, e);
			}

			// paint normally to cancel out effects
			Invalidate();
			ShowTooltip();

			// Runs after the event so handlers still see a running state; afterwards
			// IsTraversingCollector is false.
			EmptyCollectorList();
		}
		
		public void EmptyCollectorList()
		{
			_nextImageIndex = -1;
			_timerSlide.Enabled = false;
			_timerNextImage.Enabled = false;
		}

		
		/// <summary>
		/// Gets the next image in the collector to be shown.
		/// </summary>
		/// <returns></returns>
		protected virtual Image GetNextImage()
		{
			Image tmpImage = null;

			// no available images
			if (_crystalImageCollector.GridModel == null || _crystalImageCollector.GridModel.Count < 1)
			{
				return tmpImage;
			}

			// index out of bounds
			if (SlideShowOptions.RepeatMode && _nextImageIndex >= _crystalImageCollector.GridModel.Count)
			{
				_nextImageIndex = 0;
			}

			// decided to show a random image
			if (SlideShowOptions.ShuffleMode)
			{
				// Because of the pre-increment, the first pick after InitShuffle is the list's
				// second entry; once the position reaches the list length, the list is rebuilt and
				// entry 0 is used.
				if (++_shuffleListIndex >= _shuffleList.Count)
				{
					InitShuffle();
				}
				_nextImageIndex = _shuffleList[_shuffleListIndex];
			}

			// have we exhausted our index collection?
			if (_nextImageIndex < _crystalImageCollector.GridModel.Count)
			{	
				// if not, go to the next image in the ordered collection
				CrystalImageGridModel gridModel = _crystalImageCollector.GridModel;
				if (gridModel != null)
				{
					// Post-increment leaves the index one past the item being loaded.
					CrystalImageItem imageItem = gridModel[_nextImageIndex++];
					CrystalThumbnailer thumbnailer = new CrystalThumbnailer();
					string fullpath = string.Empty;
					thumbnailer.UseFileStream = false;

					// fetch thumb for later optimization
					if (UseThumbnailer)
					{
						// The cached thumbnail path is built from the item's name, thumb location,
						// the control's Size and the image format, and is loaded against the
						// item's LastWriteTime.
						fullpath = thumbnailer.GetThumbFullPath(imageItem.ImageName, 
							imageItem.ThumbLocation, this.Size,
							imageItem.ImageFormat);
						tmpImage = thumbnailer.Load(fullpath, imageItem.LastWriteTime);
					}
					// regenerate
					else
					{
						// A failed collector load skips this item, and the index has already moved
						// past it.
						if (!_crystalImageCollector.LoadThumbnailImage(ref imageItem))
						{
							return null;
						}
						tmpImage = imageItem.ThumbnailImage;
					}
					// no thumb yet, must always run either time, if use thumbnailer is true
					// or false, since the collector may have not yet called get thumb to load it
					if (tmpImage == null)
					{
						Image tmpFullImage = null;
						// we must make sure a full image is loaded. we should
						// test this because the collector should only grab a full image
						// when requested (i.e. if using the thumbnailer)
						if (_crystalImageCollector.LoadImage(ref imageItem))
						{
							tmpFullImage = imageItem.FullImage;
						}
						// if full image obtained, generate the thumb and store it
						if (tmpFullImage != null)
						{
							// The thumbnail is generated at the control's size and stored under
							// fullpath; the full image reference is then dropped.
							tmpImage = thumbnailer.Generate(tmpFullImage, Size);
							if (tmpImage != null)
							{
								thumbnailer.Store(fullpath, tmpImage, imageItem.LastWriteTime, tmpFullImage.RawFormat);
							}
							imageItem.FullImage = null;
						}
					}
				}			
			}

			return tmpImage;
		}


		/// <summary>
		/// ShowNextListItem displays the next image. Uses crystalImageCollector
		/// to decide the next image.
		/// </summary>
		public void ShowNextListItem()
		{
			Image tmpImage;

			if (_crystalImageCollector == null || _crystalImageCollector.GridModel == null)
			{
				return;
			}

			tmpImage = GetNextImage();
			// A null image leaves the transition timer off, so nothing more is scheduled.
			if (tmpImage != null)
			{
				ShowImage(tmpImage);
			}
		}

		protected virtual bool IsTraversingCollector()
		{
			// True once GetNextImage has read an item, since the post-increment makes the index at
			// least 1; both the -1 from EmptyCollectorList and an unstarted 0 read as false.
			return _nextImageIndex > 0;
		}

		/// <summary>
		/// Set up an image to be displayed.
		/// Advance the timer slideTimer, which slowly renders the image.
		/// </summary>
		/// <param name="newImage"></param>
		protected void ShowImage(Image newImage)
		{
			// Starting at 1 and adding 8 per tick reaches 257 on the 32nd tick, so the animation
			// lasts 32 timer intervals.
			this._imageInterval = 1;
			this._nextImageInfo.DisplayImage = newImage;

			if (IsRatioStretch())
			{
				this.RatioStretch(ref this._nextImageInfo);
				this.CalcCenterImage(ref this._nextImageInfo);
			}
			else
			{
				this.Scrollable(ref _nextImageInfo);
				this.CalcCenterImage(ref this._nextImageInfo);
			}

			// Fractional delay, so it switches quickly
			_timerSlide.Interval = (int)((1000f * SlideShowOptions.ImageIntervalTime) / 32f);
			_timerSlide.Enabled = true;
		}

		private void SwapImage()
		{
			// With no incoming image it does nothing, and the main image stays as it is.
			if (_nextImageInfo.DisplayImage != null)
			{
				_mainImageInfo.DisplayImage = _nextImageInfo.DisplayImage;
				// necessary because we measure the GC in OnPaint
				_nextImageInfo.DisplayImage = null;
				this.SetLayout();
			}
		}
		
		protected void AdvanceSlideType()
		{
			// Steps to the next SlideType value, wrapping from BottomSlide back to LeftSlide.
			if (_slideType == SlideType.BottomSlide)
			{
				_slideType = SlideType.LeftSlide;
			}
			else
			{
				_slideType++;
			}
		}
		
		protected void AdvanceSlideEffect()
		{
			// In Cycle mode the effect moves to the next value for each image, wrapping from Spin
			// to Fade; the Slide effect also changes direction each time.
			if (SlideShowOptions.SlideEffect == SlideShowEffect.Cycle)
			{
				if (_currentSlideEffect == SlideShowEffect.Spin)
				{
					_currentSlideEffect = SlideShowEffect.Fade;
				}
				else
				{
					_currentSlideEffect++;
				}
			}
			// cycle through slide types
			if (_currentSlideEffect == SlideShowEffect.Slide)
			{
				AdvanceSlideType();
			}
		}

		private void AdvanceImage()
		{
			// The Enabled check stops a second hold from being scheduled while one is pending. The
			// effect advances here, so the next transition uses it.
			if (IsTraversingCollector() && !_timerNextImage.Enabled)
			{
				AdvanceSlideEffect();
				_timerNextImage.Interval = SlideShowOptions.IntervalImageHold;
				_timerNextImage.Enabled = true;
			}
		}

		private void timerSlide_Tick(object sender, EventArgs e)
		{
			this._imageInterval = this._imageInterval + 8; 
			// Keeps from overflowing
			if (_imageInterval >= 255)
			{
				_imageInterval = 255;
				_timerSlide.Enabled = false;
				// End of the transition: clamp, stop animating, promote the image, then schedule
				// the hold before the next one.
				SwapImage();
				AdvanceImage();
			}
			else
			{
				Invalidate();
			}
		}

		private void slideshow_Tick(object sender, EventArgs e)
		{
			// Disabled first so the hold fires once per image; the next ShowImage restarts the
			// transition timer.
			this._timerNextImage.Enabled = false;
			this.ShowNextListItem();
		}

		
		/// <summary>
		/// Moves to the next image in the collector
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			this.Focus();
			// During a slideshow a click finishes the current transition at once. The incoming
			// image, or a freshly fetched one if there is none, becomes the main image and is
			// painted directly through CreateGraphics; then the hold restarts.
			if (IsTraversingCollector())
			{
				_imageInterval = 255;
				_timerSlide.Enabled = false;
				if (_nextImageInfo.DisplayImage != null)
				{
					_mainImageInfo.DisplayImage = _nextImageInfo.DisplayImage;
					// necessary because we measure the GC in OnPaint
					_nextImageInfo.DisplayImage = null;
				}
				else
				{
					_mainImageInfo.DisplayImage = GetNextImage();
				}

				// necesserary to account for wide or tall images
				RatioStretch(ref _mainImageInfo);
				_zoom = _mainImageInfo.zoomScale;
				CalcCenterImage(ref _mainImageInfo);
				using (Graphics gfx = CreateGraphics())
				{
					PaintGradientBackground(gfx);
					PaintImage(gfx);
				}
				AdvanceImage();
			}
			base.OnMouseClick(e);
		}


		// ************************* NAVIGATION METHODS ********************
		protected virtual int GetHorizChange()
		{
			// CrystalComicShow overrides both of these to scroll ten times farther per key.
			return HorizontalScroll.SmallChange;
		}
		
		protected virtual int GetVertChange()
		{
			return VerticalScroll.SmallChange;
		}

		protected void SlideLeftImage()
		{
			_timerSlide.Enabled = false;
			_timerNextImage.Enabled = false;
			SwapImage();
			// The index already points one past the image shown, so subtracting 2 reaches the
			// previous item. For example, while item 5 is shown the index is 6; it becomes 4, and
			// ShowNextListItem loads item 4.
			_nextImageIndex -= 2;
			if (_nextImageIndex < 0)
			{
				// prev index out of bounds
				_nextImageIndex = 0;
			}
			ShowNextListItem();
		}

		public void MoveToLeftImage()
		{
			// In a slideshow Left steps back. Otherwise ratio-stretched views pass navigation to
			// PgUpImage, and scrollable views scroll horizontally by GetHorizChange.
			if (IsTraversingCollector())
			{
				SlideLeftImage();
				return;
			}

			// go to the next image in the collector
			if (IsRatioStretch())
			{
				PgUpImage();
			}
			else
			{
				ScrollImageHoriz(GetHorizChange(), true);
			}
		}

		public void SlideRightImage()
		{
			_timerSlide.Enabled = false;
			_timerNextImage.Enabled = false;
			SwapImage();
			// At the end of the list the index is pulled back to the last item, so Right shows it
			// again; with 10 items, an index of 10 becomes 9.
			if (_nextImageIndex >= _crystalImageCollector.GridModel.Count)
			{
				_nextImageIndex = _crystalImageCollector.GridModel.Count - 1;
			}
			ShowNextListItem();
		}
		
		public virtual void MoveToRightImage()
		{
			if (IsTraversingCollector())
			{
				SlideRightImage();
				return;
			}

			// go to the next image in the collector
			if (IsRatioStretch())
			{
				PgDnImage();
			}
			else
			{
				ScrollImageHoriz(GetHorizChange(), false);
			}
		}

		public virtual void MoveUpImage()
		{
			// Vertical scrolling applies only to a scrollable view outside a slideshow.
			if (IsTraversingCollector() || IsRatioStretch())
			{
				return;
			}

			ScrollImageVert(GetVertChange(), false);
		}

		public virtual void MoveDownImage()
		{
			if (IsTraversingCollector() || IsRatioStretch())
			{
				return;
			}

			ScrollImageVert(GetVertChange(), true);
		}

		protected virtual void ProcessKeyInController(Keys keyData)
		{
			// Outside the slideshow, navigation goes to KeystrokeNavigation subscribers with a
			// synthesized WM_KEYDOWN message; with none attached the key is ignored.
			if (KeystrokeNavigation != null)
			{	
				CrystalKeystrokeEventArgs e = new CrystalKeystrokeEventArgs(new Message(){Msg = KeyFilter.WM_KEYDOWN}, keyData);
				// Call the client's event handling method.
				KeystrokeNavigation(this, e);
			}
		}

		public virtual void MoveToFirstImage()
		{
			if (!IsTraversingCollector())
			{
				ProcessKeyInController(Keys.Home);
			}
		}

		public virtual void MoveToLastImage()
		{
			if (!IsTraversingCollector())
			{
				ProcessKeyInController(Keys.End);
			}
		}

		public virtual void PgUpImage()
		{
			// Outside a slideshow, page keys become Left or Right for KeystrokeNavigation; inside
			// one they step through the collector.
			if (!IsTraversingCollector())
			{
				ProcessKeyInController(Keys.Left);
			}
			else
			{
				SlideLeftImage();
			}
		}

		public virtual void PgDnImage()
		{
			if (!IsTraversingCollector())
			{
				ProcessKeyInController(Keys.Right);
			}
			else
			{
				SlideRightImage();
			}
		}

		public void PauseSlideShow()
		{
			if (!IsTraversingCollector())
			{
				return;
			}
			_timerSlide.Enabled = false;
			_timerNextImage.Enabled = false;
			_slideshowPaused = true;
			// Promotes any half-shown incoming image so the paused frame is complete.
			SwapImage();
		}
		
		public void ResumeSlideShow()
		{
			if (!IsTraversingCollector())
			{
				return;
			}
			_slideshowPaused = false;
			// Fetches the next image at once rather than waiting for a hold.
			ShowNextListItem();
		}

		public void ExitFullScreen()
		{
			// In a slideshow Escape only ends the slideshow; FullScreenTerminated is raised only
			// when no slideshow runs.
			if (IsTraversingCollector())
			{
				EndSlideShow();
			}
			else if (FullScreenTerminated != null)
			{
				FullScreenTerminated(this, new EventArgs());
			}
			ShowTooltip();
		}

		/// <summary>
		/// Handles user navigation functions.
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="keyData"></param>
		/// <returns></returns>
		public virtual bool ProcessKeystroke(ref Message msg, Keys keyData)
		{
			if (msg.Msg == KeyFilter.WM_KEYDOWN)
			{
				// Matches the whole keyData value, so a navigation key held with a modifier falls
				// through; Escape and Space below are masked with KeyCode and match with
				// modifiers.
				switch ((int) keyData)
				{
					case (int) Keys.Left:
						MoveToLeftImage();
						return true;
					case (int) Keys.Right:
						MoveToRightImage();
						return true;
					case (int) Keys.Home:
						MoveToFirstImage();
						return true;
					case (int) Keys.End:
						MoveToLastImage();
						return true;
					case (int) Keys.Up:
						MoveUpImage();
						return true;
					case (int) Keys.Down:
						MoveDownImage();
						return true;
					case (int)Keys.PageUp:
						PgUpImage();
						return true;
					case (int)Keys.PageDown:
						PgDnImage();
						return true;
				}

				if ((keyData & Keys.KeyCode) == Keys.Escape)
				{
					// Escape is acted on but still returns false, so the key also goes to base
					// processing.
					ExitFullScreen();
				}

				// Space toggles pause only during a slideshow, and it also returns false.
				if (!IsTraversingCollector())
				{
					return false;
				}

				// handle slideshow
				if ((keyData & Keys.KeyCode) == Keys.Space)
				{
					if (_slideshowPaused)
					{
						ResumeSlideShow();
					}
					else
					{
						PauseSlideShow();
					}
				}
			}
			return false;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Keys that ProcessKeystroke handles stop here; all others reach the base class.
			if (ProcessKeystroke(ref msg, keyData))
			{
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}
}
