/*
 * Implements a scrollable WinForms grid of image thumbnails. It draws the items held by a
 * CrystalCollector's grid model and turns mouse and keyboard input into focus and selection
 * changes on that model. Layout flows from the properties through RepositionGrid. That method
 * counts how many cells fit in the parent, has the model rebuild its virtual grid, and sizes the
 * scroll area by the zoom factor. Painting asks the model for the visible slice and draws each
 * item in zoomed coordinates. Selection goes through SelectImage, which applies Ctrl, Shift and
 * right-click rules before raising CrystalImageClicked and SelectionChanged. Nearly every handler
 * does nothing until a controller with a non-empty model is attached.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;

using Alletor.Crystal.Tools;

namespace Alletor.Crystal.Controls
{
    [DesignerCategory("code")]
    [ToolboxBitmap(typeof(resfinder), "CrystalToolkit.Resources.imagegridicon.bmp")]
    [ToolboxItem(true)]
    public class CrystalImageGridView : CrystalGradientControl
    {
        /// <summary>
        /// Set while a single item is being drawn; OnPaint returns at once while it is true, so a
        /// nested paint cannot start halfway through an item.
        /// </summary>
        protected bool _controlPainting = false;
        /// <summary>
        /// Also blocks OnPaint while true; nothing in this class sets it, so derived controls own
        /// it.
        /// </summary>
        protected bool _isHotTracking = false;

        private int _alphaBlendValue = 150;
        /// <summary>
        /// Extra cells added to the visible-item count so that partly visible cells touching the
        /// edges are still fetched and drawn (see the GridImages setter).
        /// </summary>
        private int _bleedHorizontal = 2;
        private Color _borderColor = Color.DarkBlue;
        /// <summary>
        /// Default is the rounded filled style, which only marks selected items with a filled
        /// rounded box behind image and caption.
        /// </summary>
        private CrystalBorderState _borderState = CrystalBorderState.CrystalRoundedRectFilledBorder;
        private int _borderWidth = 6;
        private int _cellMargin = 5;
        private Color _cellSelectedTextColor = Color.White;
        private Size _cellSize = new Size(185, 185);
        private Color _cellSplitColor = Color.Black;
        private Color _cellTextColor = Color.Black;
        /// <summary>
        /// Cell counts across and down that fit the parent at the current zoom; CalculateGridImages
        /// writes both, and the GridImages setter and keyboard navigation read them.
        /// </summary>
        protected int _displayCellsHoriz = 1;
        protected int _displayCellsVert = 1;
        private CrystalImageItem _focusedImage = null;
        private Color _frameColor = Color.White;
        private Pen _framePen = null;
        private CrystalCollector _gridController = null;
        /// <summary>
        /// Number of items requested from the model per paint, already including the bleed margin
        /// once set through the property.
        /// </summary>
        private int _gridImages = 8;
        private int _gridMargin = 5;
        private CrystalFilterType _imageItemFilter = CrystalFilterType.None;
        /// <summary>
        /// Re-entrancy guard shared by OnSizeChanged, RepositionGrid and SetScrollPosition so that
        /// a resize caused by changing the scroll area does not start another reposition.
        /// </summary>
        protected bool _internalResize = false;
        /// <summary>
        /// True from a mouse-down on empty space until the next mouse up, click, leave or down;
        /// while true the mouse drags a rubber-band selection rectangle.
        /// </summary>
        private bool _isDrawingFocusRect = false;
        /// <summary>
        /// Rubber-band anchor in scrolled content coordinates (from GetVirtualMouseLocation), so
        /// the rectangle stays correct if the view scrolls during the drag.
        /// </summary>
        private Point _mouseDownLocation;
        private Orientation _orientation;
        /// <summary>
        /// Recorded on every mouse down and read by SelectImage, where a right-click keeps an
        /// existing selection instead of clearing it.
        /// </summary>
        private bool _rightMouseButtonClick = false;
        private Brush _selectionBrush = null;
        private Color _selectionColor = Color.White;
        private bool _showText = true;
        /// <summary>
        /// Index of the Shift-range anchor in the model; -1 means no anchor, and the next Shift
        /// selection takes the focused item's index as the anchor.
        /// </summary>
        private int _startSelectIndex = -1;
        private int _textHeight = 14;
        private int _textMargin = 2;
        private ToolTip _toolTip = new ToolTip();
        /// <summary>
        /// Last item the tooltip text was set for, so the tooltip is only reset when the pointer
        /// moves onto a different item.
        /// </summary>
        private CrystalImageItem _tooltipImage = null;
        private bool _useAlphaBlending = false;
        /// <summary>
        /// True while the scroll thumb is being dragged (ThumbTrack); OnScroll only invalidates
        /// once the drag ends.
        /// </summary>
        private bool _userScrolling = false;
        /// <summary>
        /// Scale applied to the model's unzoomed cell rectangles; 1 is actual size, 0.5 half size.
        /// The ZoomFactor setter clamps it to at least 0.00001 so it can be divided by.
        /// </summary>
        protected float _zoom = 1.0f;
        protected InterpolationMode _interpolationMode = InterpolationMode.High;
        private bool _showHeaders = false;
        private CrystalHeaderStyle _headerStyle = new CrystalHeaderStyle();
        private bool _showThumbnails = true;

        /// <summary>
        /// Raised by SelectImage with a CrystalImageSelectEventArgs holding the item and the start
        /// and end model indices of the click.
        /// </summary>
        public event EventHandler CrystalImageClicked;
        /// <summary>
        /// Raised on double-click or Enter for a focused item that is selected, with a single-item
        /// index range.
        /// </summary>
        public event EventHandler CrystalImageDoubleClicked;
        /// <summary>
        /// Raised after every selection change with the model's selected-item list, or null when
        /// the selection was cleared by clicking empty space; each handler is run through
        /// UpdateSelectionChangedDelegate.
        /// </summary>
        public event EventHandler SelectionChanged;
        /// <summary>
        /// Raised for Ctrl+mouse-wheel; the grid does not change its own zoom, handlers get the
        /// direction and current factor and decide.
        /// </summary>
        public event EventHandler CrystalZoomEvent;

        #region Public Properties

        [Category("Appearance")]
        [Browsable(true)]
        [Description("Indicates that the Border color will always be drawn, and CellSplitColor will indicate selection.")]
        public bool BorderSplitMode
        {
            // True only for the split style; every other border style reads as false.
            get
            {
                return (this.BorderState == CrystalBorderState.CrystalSplitRectBorder);
            }

            // Turning the mode off always falls back to the plain frame style, whatever style was
            // in use before it was turned on.
            set
            {
                if (value == true)
                    this._borderState = CrystalBorderState.CrystalSplitRectBorder;
                else
                    this._borderState = CrystalBorderState.CrystalFrameRectBorder;
                this.Invalidate();
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [Description("When BorderSplitMode == true, this color indicates that an item is selected.")]
        public Color CellSplitColor
        {
            get
            {
                return _cellSplitColor;
            }

            set
            {
                if (_cellSplitColor != value)
                {
                    _cellSplitColor = value;
                    this.Invalidate();
                }
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [Description("The color of the border around the image when selected.")]
        public Color CellBorderColor
        {
            get
            {
                return _borderColor;
            }

            // The new color is pushed to the controller, which applies it to its items, only when
            // a non-empty model is attached; otherwise only the field changes and items keep their
            // own BorderColor.
            set
            {
                if (_borderColor != value)
                {
                    _borderColor = value;

                    if (this.IsModelControllerSafe())
                        this.GridController.ApplyBorderColor(_borderColor);
                    this.Invalidate();
                }
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [Description("Determines if the Image Grid should use AlphaBlendValue for BorderColor and CellSplitColor.")]
        public bool UseAlphaBlending
        {
            get
            {
                return _useAlphaBlending;
            }

            // When on, the draw methods replace the alpha channel of the border, split and caption
            // colors with AlphaBlendValue; Color.Transparent is left as is for borders.
            set
            {
                if (_useAlphaBlending != value)
                {
                    _useAlphaBlending = value;
                    this.Invalidate();
                }
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [Description("The value to use for alpha blending in BorderColor and CellSplitColor.")]
        public int AlphaBlendValue
        {
            get
            {
                return _alphaBlendValue;
            }

            // Used as the alpha argument of Color.FromArgb at draw time, so it must stay within 0
            // to 255 or painting throws; no check is made here.
            set
            {
                if (_alphaBlendValue != value)
                {
                    _alphaBlendValue = value;
                    this.Invalidate();
                }
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [Description("The color of the text caption at the bottom of the image.")]
        public Color CellTextColor
        {
            get
            {
                return _cellTextColor;
            }
            set
            {
                if (_cellTextColor != value)
                {
                    _cellTextColor = value;
                    this.Invalidate();
                }
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [Description("The highlighted color of the text caption at the bottom of the image.")]
        public Color CellSelectedTextColor
        {
            get
            {
                return _cellSelectedTextColor;
            }
            set
            {
                if (_cellSelectedTextColor != value)
                {
                    _cellSelectedTextColor = value;
                    this.Invalidate();
                }
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [Description("The orientation of this control.")]
        public Orientation Orientation
        {
            get
            {
                return _orientation;
            }

            // ColorAngle is set to 90 for horizontal and 360 for vertical, and the grid is re-laid
            // out because cell counts and scrolling direction depend on orientation.
            set
            {
                if (_orientation != value)
                {
                    _orientation = value;
                    if (this._orientation == Orientation.Horizontal)
                        this.ColorAngle = 90.0f;
                    else
                        this.ColorAngle = 360.0f;
                    RepositionGrid();
                }
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [Description("The Size of each image in the grid.")]
        public Size CellSize
        {
            get
            {
                return _cellSize;
            }

            // Like the other layout properties, the value is stored at once, but RepositionGrid
            // only recalculates when a parent exists and the model has items.
            set
            {
                if (_cellSize != value)
                {
                    _cellSize = value;
                    this.RepositionGrid();
                }
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [Description("The margin between the grid and the window border.")]
        public int GridMargin
        {
            get
            {
                return _gridMargin;
            }

            set
            {
                if (_gridMargin != value)
                {
                    _gridMargin = value;
                    this.RepositionGrid();
                }
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [Description("The margin between each cell item in the grid.")]
        public int CellMargin
        {
            get
            {
                return _cellMargin;
            }

            set
            {
                if (_cellMargin != value)
                {
                    _cellMargin = value;
                    this.RepositionGrid();
                }
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [Description("The margin between the text and the image within each cell.")]
        public int TextMargin
        {
            get
            {
                return _textMargin;
            }

            set
            {
                if (_textMargin != value)
                {
                    _textMargin = value;
                    this.RepositionGrid();
                }
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [Description("The height of the text for each item in the grid.")]
        public int TextHeight
        {
            // Computed from the font and current zoom through GetTextHeight, not from the stored
            // _textHeight; the setter stores the value and triggers a relayout.
            get
            {
                return this.GetTextHeight(this.ZoomFactor);
            }

            set
            {
                if (_textHeight != value)
                {
                    _textHeight = value;
                    this.RepositionGrid();
                }
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [Description("The width of the border for each cell item in the grid.")]
        public int BorderWidth
        {
            get
            {
                return _borderWidth;
            }

            set
            {
                if (_borderWidth != value)
                {
                    _borderWidth = value;
                    this.RepositionGrid();
                }
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [Description("Determines if the text representing the image name will be displayed under the image rectangle.")]
        public bool ShowText
        {
            get
            {
                return _showText;
            }

            set
            {
                if (_showText != value)
                {
                    _showText = value;
                    this.RepositionGrid();
                }
            }
        }

        [Browsable(false)]
        [Description("The total width of the cell (width + margin).")]
        public int CellWidth
        {
            // Cell size plus one margin, the step between neighboring cells; with the defaults 185
            // + 5 = 190 pixels before zoom.
            get
            {
                return _cellSize.Width + _cellMargin;
            }
        }

        [Browsable(false)]
        [Description("The total height of the cell (height + margin).")]
        public int CellHeight
        {
            get
            {
                return this._cellSize.Height + this._cellMargin;
            }
        }

        [Browsable(false)]
        [Description("Number of cells that can be displayed horizontally.")]
        public virtual int DisplayCellsHoriz
        {
            get
            {
                return _displayCellsHoriz;
            }
        }

        [Browsable(false)]
        [Description("Number of cells that can be displayed vertically.")]
        public virtual int DisplayCellsVert
        {
            get
            {
                return _displayCellsVert;
            }
        }

        [Browsable(false)]
        [Description("Total number of images we can display in the visible rect of this view.")]
        public virtual int GridImages
        {
            get
            {
                return _gridImages;
            }

            // Adds bleed cells to the requested count. Horizontal adds BleedHorizontal once;
            // vertical adds it once per column. Example: 3 across by 2 down gives 6 + 2 = 8
            // horizontally, or 6 + 3 * 2 = 12 vertically. The vertical branch reads
            // _displayCellsHoriz, so that field must be set before this setter runs.
            set
            {
                _gridImages = value;
                // some margins for the horizontal. otherwise we won't see the grid items touching the border
                if (this._orientation == Orientation.Horizontal)
                    _gridImages = _gridImages + _bleedHorizontal;
                else
                    _gridImages = _gridImages + (this._displayCellsHoriz * this.BleedHorizontal);
            }
        }

        [Browsable(false)]
        [Description("The number of images that may bleed horizontally over the border.")]
        public int BleedHorizontal
        {
            get
            {
                return _bleedHorizontal;
            }
        }

        [Browsable(false)]
        [Description("GridController object allows us to access a collection of items to display.")]
        public CrystalCollector GridController
        {
            get
            {
                return _gridController;
            }

            // Subscribes to the new controller's image-updated and virtual-grid-updated events so
            // that thumbnail loads repaint visible items and grid changes trigger DrawGrid; null
            // is accepted and subscribes nothing.
            set
            {
                if (_gridController != value)
                {
                    _gridController = value;
                    if (_gridController != null)
                    {
                        _gridController.ImageUpdated += new EventHandler(gridController_ImageUpdated);
                        _gridController.VirtualGridUpdated += new EventHandler(_gridController_VirtualGridUpdated);
                    }
                }
            }
        }

        [Browsable(false)]
        [Description("CtrlKeyPressed indicates whether the CTRL key is pressed.")]
        public bool CtrlKeyPressed
        {
            // Reads the live keyboard state at the moment of the call, not the state when the
            // current mouse or key event was queued.
            get
            {
                return ((Control.ModifierKeys & Keys.Control) == Keys.Control);
            }
        }

        [Browsable(false)]
        [Description("Current CrystalImageItem that has the focus.")]
        public CrystalImageItem FocusedImage
        {
            get
            {
                return _focusedImage;
            }
            // Plain assignment: unlike SelectImage it changes no Focused or Selected flags, raises
            // no events and does not repaint.
            set
            {
                _focusedImage = value;
            }
        }

        [Browsable(false)]
        [Description("ShiftKeyPressed indicates whether the SHIFT key is pressed.")]
        public bool ShiftKeyPressed
        {
            get
            {
                return ((Control.ModifierKeys & Keys.Shift) == Keys.Shift);
            }
        }

        [Browsable(false)]
        [Description("Returns true if the right mouse button was recently clicked.")]
        public bool RightMouseButtonClick
        {
            get
            {
                return _rightMouseButtonClick;
            }

            set
            {
                _rightMouseButtonClick = value;
            }
        }

        [Browsable(false)]
        [Description("The filter type to use to display the images from the Controller and Model.")]
        public CrystalFilterType ImageItemFilter
        {
            get
            {
                return _imageItemFilter;
            }

            set
            {
                _imageItemFilter = value;
            }
        }

        [Category("Appearance")]
        [Browsable(true)]
        [Description("Border state indicates the style for the border around the image..")]
        public CrystalBorderState BorderState
        {
            get
            {
                return _borderState;
            }
            set
            {
                if (_borderState != value)
                {
                    _borderState = value;
                    this.Invalidate();
                }
            }
        }

        [Browsable(false)]
        [Description("The tooltip used to display information about the thumbnail images in the grid.")]
        public ToolTip ToolTipThumb
        {
            get
            {
                return _toolTip;
            }
            set
            {
                _toolTip = value;
            }
        }

        [Category("Appearance")]
        [Description("The zoom factor. Less than 1 to reduce. More than 1 to magnify.")]
        public virtual float ZoomFactor
        {
            get
            {
                return _zoom;
            }
            // Values below 0.00001, including zero and negatives, are clamped to 0.00001 so later
            // divisions by the zoom cannot fail. There is no equality check, so every assignment
            // clears the controller's optimized thumbnails and re-lays out the grid.
            set
            {
                if ((value < .0f) || (value < .00001))
                    value = 0.00001f;
                CrystalLogger.LogDebug(String.Format("CrystalImageGridView ZoomFactor  changing from {0} to {1}", this._zoom, value));
                _zoom = value;

                if (this.GridController != null)
                    this.GridController.ClearOptimizedThumbnailImages();

                RepositionGrid();
            }
        }

        [Category("Appearance")]
        [Description("The interpolation mode used to smooth the drawing")]
        public virtual InterpolationMode InterpolationMode
        {
            get
            {
                return _interpolationMode;
            }
            // Takes effect at the next paint, where SetupMainImageMatrix copies it into the
            // Graphics; no repaint is requested here.
            set
            {
                _interpolationMode = value;
            }
        }

        public bool ShowHeaders
        {
            get
            {
                return this._showHeaders;
            }
            // Group headers are only painted in vertical orientation, so turning this on in
            // horizontal mode changes layout but draws no headers.
            set
            {
                if (this._showHeaders != value)
                {
                    this._showHeaders = value;
                    this.RepositionGrid();
                }
            }
        }

        public CrystalHeaderStyle HeaderStyle
        {
            get
            {
                return this._headerStyle;
            }
            // Compared by reference, so changing members of the current style object does not
            // trigger a relayout.
            set
            {
                if (this._headerStyle != value)
                {
                    this._headerStyle = value;
                    this.RepositionGrid();
                }
            }
        }

        public bool ShowThumbnails
        {
            get
            {
                return this._showThumbnails;
            }
            // When false, OnPaint draws no items at all, leaving only what the base control
            // paints.
            set
            {
                if (this._showThumbnails != value)
                {
                    this._showThumbnails = value;
                    this.RepositionGrid();
                }
            }
        }

        #endregion

        /// <summary>
        /// Orientation already defaults to Horizontal, so the setter's change check skips its work
        /// here; that is why ColorAngle is also set directly. Double buffering, user paint and
        /// resize redraw keep the grid from flickering as it is redrawn.
        /// </summary>
        public CrystalImageGridView()
            : base()
        {
            this.Orientation = Orientation.Horizontal;
            this.Size = new Size(600, 150);
            this.ColorAngle = 90.0f;
            _selectionColor = Color.FromArgb(200, 232, 237, 245);
            _selectionBrush = new SolidBrush(_selectionColor);
            _frameColor = Color.FromArgb(51, 94, 168);
            _framePen = new Pen(_frameColor);

            this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }

        /// <summary>
        /// At design time a design collector is attached and filled with images so the designer
        /// shows sample thumbnails; at run time nothing extra happens.
        /// </summary>
        protected override void InitLayout()
        {
            base.InitLayout();

            // this helps with the designer so we can see what the control will look like at runtime
            if (this.DesignMode)
            {
                CrystalDesignCollector collector = new CrystalDesignCollector();
                collector.AddView(this);
                collector.CollectImages();
                return;
            }
        }

        #region Event Handlers

        /// <summary>
        /// Bails out while an item is being painted, while hot tracking, when thumbnails are hidden
        /// or when the model is empty.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {

            if (this._controlPainting)
                return;

            if (this._isHotTracking)
                return;

            if (this.ShowThumbnails == false)
                return;

            Graphics gfx = e.Graphics;

            if (!this.IsModelControllerSafe())
                return;

            // Only the slice visible from the current scroll position is fetched, GridImages items
            // long, so painting cost follows the view size rather than the model size.
            List<CrystalImageItem> images = this.GridController.GridModel.GetImages(this.AutoScrollPosition, this.GridImages);

            if (images == null)
                return;

            // The scroll translation set here is replaced per item, because each Paint method
            // calls SetupMainImageMatrix with its own translate and scale.
            Point autoScrollPt = this.AutoScrollPosition;
            gfx.TranslateTransform(autoScrollPt.X, autoScrollPt.Y);

            gfx.InterpolationMode = InterpolationMode.High;
            gfx.SmoothingMode = SmoothingMode.HighQuality;
            gfx.PixelOffsetMode = PixelOffsetMode.HighQuality;
            gfx.CompositingQuality = CompositingQuality.HighQuality;

            // Group headers and ordinary thumbnails take separate paint paths; CrystalGroupItem is
            // tested first because it is also a CrystalImageItem.
            foreach (CrystalImageItem image in images)
            {
                if (image is CrystalGroupItem)
                {
                    this.PaintGroupImage(gfx, (CrystalGroupItem)image);
                }
                else
                {
                    this.PaintCrystalImage(gfx, image);
                }
                
            }

            // Restores a plain scroll translation after the items, whose matrices may have scaled,
            // so the rubber band is drawn at unscaled content coordinates.
            gfx.ResetTransform();
            gfx.TranslateTransform(autoScrollPt.X, autoScrollPt.Y);
            DrawSelectionRect(gfx);
        }

        /// <summary>
        /// RepositionGrid is skipped when the resize was caused by the grid itself, which sets
        /// _internalResize while changing its scroll area.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            if (!this.IsModelControllerSafe())
                return;

            // serioulsy don't want to do this if we are repositioning the grid anyway
            if (this._internalResize)
                return;

            this._internalResize = true;
            RepositionGrid();
            this._internalResize = false;
        }

        /// <summary>
        /// A click that ends a rubber-band drag only clears the band and repaints; it is not passed
        /// on to base click handling.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (!this.IsModelControllerSafe())
                return;

            try
            {
                if (this.IsDrawingFocusRect())
                {
                    this._isDrawingFocusRect = false;
                    this.Refresh();
                    return;
                }
            }
            catch (Exception ex)
            {
                CrystalLogger.LogException("CrystalImageGridView OnMouseClick", ex);
            }

            base.OnMouseClick(e);
        }

        /// <summary>
        /// Group headers never raise the double-click event; any exception from the checks or
        /// handlers is logged and base handling still runs.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (!this.IsModelControllerSafe())
                return;

            try
            {
                if (this._focusedImage is CrystalGroupItem)
                    return;

                if (CrystalImageDoubleClicked != null && this._focusedImage.Selected)
                {
                    int currentIndex = this.GridController.GridModel.GetImageIndex(this._focusedImage);
                    CrystalImageSelectEventArgs args = new CrystalImageSelectEventArgs(this._focusedImage);
                    args.MultiSelect = false;
                    args.StartIndex = currentIndex;
                    args.EndIndex = currentIndex;
                    CrystalImageDoubleClicked(this, args);
                }
            }
            catch (Exception ex)
            {
                CrystalLogger.LogException("CrystalImageGridView OnMouseDoubleClick", ex);
            }

            base.OnMouseDoubleClick(e);
        }

        /// <summary>
        /// A pending rubber band from an earlier press is cancelled and the press is swallowed; the
        /// next press starts fresh.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (!this.IsModelControllerSafe())
                return;

            // check and see if shift key is pressed
            if (this.IsDrawingFocusRect())
            {
                this._isDrawingFocusRect = false;
                this.Refresh();
                return;
            }

            // Hit-testing uses the press location shifted by the current scroll offset, so items
            // far down or right of the view are found by their content position.
            this.RightMouseButtonClick = (e.Button == MouseButtons.Right);
            Point newLocation = this.GetVirtualMouseLocation(e);
            CrystalImageItem newFocus = this.GridController.GridModel.GetImage(newLocation);

            // Clicking a group header toggles it collapsed or expanded and re-lays out; it never
            // changes selection or focus.
            if (newFocus is CrystalGroupItem)
            {
                CrystalGroupItem group = (CrystalGroupItem)newFocus;

                this.ToggleCrystalGroup(group);
                return;
            }


            // A plain left click clears the old selection. Ctrl and Shift keep it for toggling or
            // range selection. A right click keeps it only when it lands on an already selected
            // item, so a context menu can act on the whole selection.
            if ((this.CtrlKeyPressed == false) &&
               (this.ShiftKeyPressed == false) && 
               (this.RightMouseButtonClick == false))
            {
                this.GridController.GridModel.ClearSelectedImageList();
            }
            else
            {
                if ((this.RightMouseButtonClick) && (newFocus != null))
                {
                    if (newFocus.Selected == false)
                    {
                        this.GridController.GridModel.ClearSelectedImageList();
                    }
                }
            }

            // A hit selects the item without scrolling but with events. A miss starts a rubber
            // band anchored at the press point and reports an empty selection.
            if (newFocus != null)
            {
                this.SelectImage(newFocus, false, true);
            }
            else
            {
                // track for box selection with mouse
                this._isDrawingFocusRect = true;
                this._mouseDownLocation = newLocation;
                this.UpdateSelectionChanged(null);                
            }

            // set focus to the control
            this.Focus();

            base.OnMouseDown(e);
        }

        /// <summary>
        /// While a rubber band is active, each move selects the visible items it overlaps and
        /// repaints at once; otherwise the move only updates the tooltip when the pointer enters a
        /// different item.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!this.IsModelControllerSafe())
                return;

            if (this.IsDrawingFocusRect())
            {
                Rectangle selectionRect = this.GetSelectionRect(e.Location);
                this.SelectTrackingImages(selectionRect);
                this.Refresh();
            }
            else
            {
                Point newLocation = this.GetVirtualMouseLocation(e);
                CrystalImageItem newFocus = this.GridController.GridModel.GetImage(newLocation);

                if ((newFocus != null) && (newFocus != this._tooltipImage))
                {
                    this._tooltipImage = newFocus;
                    // The tooltip is switched off and on around SetToolTip so the new text is
                    // shown for the new item rather than waiting on the old one's timing; items
                    // with empty text leave the previous tooltip in place.
                    if ((newFocus.ToolTipText != null) && (newFocus.ToolTipText.Length > 0))
                    {
                        this._toolTip.Active = false;
                        this._toolTip.SetToolTip(this, newFocus.ToolTipText);
                        this._toolTip.Active = true;
                    }
                }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Any rubber band ends on release; the repaint only happens if one was active, so the band
        /// disappears from the screen.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (!this.IsModelControllerSafe())
                return;

            // turn off visible marque
            if (this.IsDrawingFocusRect())
            {
                this._isDrawingFocusRect = false;
                this.Refresh();
            }

            this._isDrawingFocusRect = false;

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Leaving the control cancels a rubber band, so releasing the button outside cannot leave
        /// it stuck on.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (!this.IsModelControllerSafe())
                return;

            if (this.IsDrawingFocusRect())
            {
                this._isDrawingFocusRect = false;
                this.Refresh();
                return;
            }

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Only Ctrl+wheel is turned into a zoom request, after base handling; a positive Delta
        /// means zoom up.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            if (this.CtrlKeyPressed)
            {
                this.ProcessZoomWheelEvent(e.Delta > 0);
            }
        }


        /// <summary>
        /// During a thumb drag nothing is invalidated here; any other scroll type, including the
        /// end of a drag, repaints the grid.
        /// </summary>
        protected override void OnScroll(ScrollEventArgs se)
        {
            if (!this.IsModelControllerSafe())
                return;

            base.OnScroll(se);

            if (se.Type == ScrollEventType.ThumbTrack)
            {
                this._userScrolling = true;
            }
            else
            {
                this._userScrolling = false;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Fill, Top and Bottom docking give a horizontal strip; Left, Right and no docking give a
        /// vertical grid, each through the Orientation setter.
        /// </summary>
        protected override void OnDockChanged(EventArgs e)
        {
            base.OnDockChanged(e);

            if (this.Dock == DockStyle.Fill)
            {
                this.Orientation = Orientation.Horizontal;
                return;
            }

            if (this.Dock == DockStyle.Top || this.Dock == DockStyle.Bottom)
            {
                this.Orientation = Orientation.Horizontal;
                return;
            }

            this.Orientation = Orientation.Vertical;
        }

        #endregion

        #region Tracking and Mouse Activity

        /// <summary>
        /// Checks controller, model and at least one item; an empty model counts as unsafe, so
        /// painting, input and layout all stay idle until items arrive.
        /// </summary>
        protected virtual bool IsModelControllerSafe()
        {
            bool safe = (this.GridController != null && this.GridController.GridModel != null);
            return (safe && this.GridController.GridModel.Count > 0);
        }

        protected bool IsScrolling()
        {
            return this._userScrolling;
        }

        protected bool IsDrawingFocusRect()
        {
            return this._isDrawingFocusRect;
        }

        protected bool IsControlPainting()
        {
            return this._controlPainting;
        }

        protected bool IsHotTracking()
        {
            return this._isHotTracking;
        }

        /// <summary>
        /// Absolute distance between two coordinates; for 3 and 10, or 10 and 3, the result is 7.
        /// </summary>
        protected int CalcTrackingValue(int loc1, int loc2)
        {
            if (loc1 > loc2)
            {
                return (loc1 - loc2);
            }

            return (loc2 - loc1);
        }

        /// <summary>
        /// Returns true if the two rectangles overlap by any amount, and false if they don't.
        /// </summary>
        /// <param name="rectangle1"></param>
        /// <param name="rectangle2"></param>
        /// <returns></returns>
        protected bool Intersect(Rectangle rectangle1, Rectangle rectangle2)
        {
            // Strict comparisons mean rectangles that only share an edge do not overlap:
            // (0,0,10,10) and (10,0,5,5) give 10 < 10, false.
            return rectangle1.X < rectangle2.X + rectangle2.Width
                && rectangle2.X < rectangle1.X + rectangle1.Width
                && rectangle1.Y < rectangle2.Y + rectangle2.Height
                && rectangle2.Y < rectangle1.Y + rectangle1.Height;
        }

        /// <summary>
        /// Go through the items in the control and determine if the command rect intersects the image.
        /// If it does select the item.
        /// </summary>
        /// <param name="trackingRect"></param>
        protected void SelectTrackingImages(Rectangle trackingRect)
        {
            // Each visible item's Selected flag is set to whether it overlaps the band, so items
            // the band moves off are deselected again; items outside the visible slice keep their
            // state.
            if (!this.IsModelControllerSafe())
                return;

            List<CrystalImageItem> images = this.GridController.GridModel.GetImages(this.AutoScrollPosition, this.GridImages);

            if (images == null)
                return;

            Rectangle itemRect = new Rectangle();

            foreach (CrystalImageItem image in images)
            {
                // Cell rectangles are in unzoomed model units while the band is in zoomed,
                // scrolled content pixels, so each cell is zoomed before the test.
                itemRect = this.GetZoomedRect(image.CellRect);
                image.Selected = this.Intersect(trackingRect, itemRect);
            }
        }

        /// <summary>
        /// Component-wise minimum of two points, the top-left corner of the box they span; (10,50)
        /// and (30,20) give (10,20).
        /// </summary>
        protected Point CalcStartingPoint(Point loc1, Point loc2)
        {
            int xVal;
            if (loc1.X < loc2.X)
                xVal = loc1.X;
            else
                xVal = loc2.X;

            int yVal;
            if (loc1.Y < loc2.Y)
                yVal = loc1.Y;
            else
                yVal = loc2.Y;

            return new Point(xVal, yVal);
        }


        /// <summary>
        /// Draws a simple solid border with a width of BorderWidth.
        /// </summary>
        /// <param name="gfx"></param>
        /// <param name="borderRect"></param>
        /// <param name="borderColor"></param>
        /// <param name="isSelected"></param>
        protected virtual void DrawSolidBorder(Graphics gfx, Rectangle borderRect, Color borderColor, bool showBorder, bool hasFocus)
        {
            // Callers pass the item's selected state as showBorder, so in this style unselected
            // items get no frame, and no focus rectangle either.
            if (!showBorder)
                return;

            // The rectangle is moved 1 pixel right and down and shrunk by 1, so (0,0,100,100)
            // becomes (1,1,99,99), keeping the thick pen's stroke inside the cell's neighbors.
            Rectangle innerRect = new Rectangle(borderRect.Left + 1, borderRect.Top + 1, borderRect.Width - 1, borderRect.Height - 1);

            if ((this.UseAlphaBlending == true) && (borderColor != Color.Transparent))
            {
                borderColor = Color.FromArgb(this.AlphaBlendValue, borderColor.R, borderColor.G, borderColor.B);
            }

            // The pen is created per call with the current BorderWidth and disposed after use.
            Pen borderRectPen = new Pen(borderColor, this.BorderWidth);

            gfx.DrawRectangle(borderRectPen, innerRect);
            borderRectPen.Dispose();

            // The dotted focus rectangle is drawn 1 pixel outside the frame so it stays visible
            // beside a thick border.
            if (hasFocus)
            {
                Rectangle focusRect = innerRect;
                focusRect.Inflate(new Size(1, 1));
                ControlPaint.DrawFocusRectangle(gfx, focusRect);
            }
        }
        
        /// <summary>
        /// Divides the border into 2 halves.  The top half deals with whether the image is selected.
        /// The bottom deals with whether or not the image has the focus.
        /// If an image has focus first and is selected afterwards it will have both the focus and select
        /// borders displayed at the same time.
        /// </summary>
        /// <param name="gfx"></param>
        /// <param name="borderRect"></param>
        /// <param name="borderColor"></param>
        /// <param name="isSelected"></param>
        protected virtual void DrawSplitBorder(Graphics gfx, Rectangle borderRect, Color borderColor, Color selectColor, bool isSelected, bool hasFocus)
        {
            // Unlike the other styles, the outer frame is always drawn; only the inner selection
            // ring depends on isSelected.
            if ((this.UseAlphaBlending == true) && (borderColor != Color.Transparent))
            {
                borderColor = Color.FromArgb(this.AlphaBlendValue, borderColor.R, borderColor.G, borderColor.B);
            }

            Rectangle outerRect = borderRect;
            outerRect.Inflate(-1, -1);

            // The inner ring is inset by a third of BorderWidth. With the default width 6: outer
            // pen width 6, inset 2, selection pen width 4. With width 2 the third is 0, so the
            // ring lies on the frame with pen width 2.
            int halfBorder = 0;
            if (this.BorderWidth > 0)
                halfBorder = this.BorderWidth / 3;

            Rectangle innerRect = outerRect;
            if (halfBorder > 0)
            {
                innerRect.Inflate(-(this.BorderWidth / 3), -(this.BorderWidth / 3));
            }

            Pen borderRectPen = new Pen(borderColor, this.BorderWidth);
            Pen selectRectPen = new Pen(selectColor, this.BorderWidth - halfBorder);

            gfx.DrawRectangle(borderRectPen, outerRect);

            // if isSelected
            if (isSelected)
            {
                gfx.DrawRectangle(selectRectPen, innerRect);
            }
            borderRectPen.Dispose();
            selectRectPen.Dispose();

            // if hasFocus
            if (hasFocus)
            {
                Rectangle focusRect = outerRect;
                focusRect.Inflate(new Size(1, 1));
                ControlPaint.DrawFocusRectangle(gfx, focusRect);
            }
        }

        /// <summary>
        /// Draws a solid border with a width of BorderWidth. 
        /// Uses a CrystalDrawing.DrawRoundRect that has been modified to use
        /// anti-aliasing.
        /// </summary>
        /// <param name="gfx"></param>
        /// <param name="borderRect"></param>
        /// <param name="borderColor"></param>
        /// <param name="isSelected"></param>
        protected virtual void DrawRoundedBorder(Graphics gfx, Rectangle borderRect, Color borderColor, bool showBorder, bool hasFocus)
        {
            if (!showBorder)
                return;

            // The rectangle is shifted 5 pixels right and down without shrinking and drawn with
            // corner radius 10.
            Rectangle innerRect = new Rectangle(borderRect.Left + 5, borderRect.Top + 5, borderRect.Width, borderRect.Height);

            if ((this.UseAlphaBlending == true) && (borderColor != Color.Transparent))
            {
                borderColor = Color.FromArgb(this.AlphaBlendValue, borderColor.R, borderColor.G, borderColor.B);
            }

            CrystalDrawing.DrawRoundRect(gfx, innerRect, borderColor, 10, this.BorderWidth);

            if (hasFocus)
            {
                Rectangle focusRect = innerRect;
                focusRect.Inflate(new Size(1, 1));
                ControlPaint.DrawFocusRectangle(gfx, focusRect);
            }
        }

        /// <summary>
        /// Draws a box the size of the image and the title around  corners.
        /// The corners of the image are rounded.
        /// This border type only recognizes the selected state
        /// </summary>
        /// <param name="gfx"></param>
        protected virtual void DrawRoundedFilledBorder(Graphics gfx, CrystalImageItem crystalImage)
        {
            // Only selected items get the filled box; unselected items in this style show no
            // border at all.
            if (crystalImage == null || crystalImage.Selected == false)
                return;

            // The adjusted rectangle is moved 3 pixels right and grows 3 pixels, then grows by the
            // caption height so the fill covers image and title. At zoom 1, BorderRect
            // (10,10,185,185) with an 18-pixel caption gives (13,10,185,206).
            Rectangle dispRect = this.GetAdjustedBorderRect(crystalImage.BorderRect);
            dispRect.Height = dispRect.Height + crystalImage.TextRect.Height;
            dispRect = this.GetZoomedRect(dispRect);

            Color borderColor = crystalImage.BorderColor;

            if ((this.UseAlphaBlending == true) && (borderColor != Color.Transparent))
            {
                borderColor = Color.FromArgb(this.AlphaBlendValue, borderColor.R, borderColor.G, borderColor.B);
            }
            // The fill is drawn before the image and title in PaintCrystalImage, so it shows as a
            // background behind both.
            CrystalDrawing.FillRoundRect(gfx, dispRect, borderColor, 10);
        }


        /// <summary>
        /// Takes already computed rectangle and colors; the rounded filled style is not handled
        /// here and falls through to draw nothing, since its fill needs the whole item.
        /// </summary>
        protected virtual void DrawBorder(Graphics gfx, Rectangle borderRect, Color borderColor, Color selectColor, bool isSelected, bool hasFocus)
        {
            switch (this.BorderState)
            {
                case CrystalBorderState.CrystalFrameRectBorder:
                    this.DrawSolidBorder(gfx, borderRect, borderColor, isSelected, hasFocus);
                    break;

                case CrystalBorderState.CrystalRoundedRectBorder:
                    this.DrawRoundedBorder(gfx, borderRect, borderColor, isSelected, hasFocus);
                    break;

                case CrystalBorderState.CrystalSplitRectBorder:
                    this.DrawSplitBorder(gfx, borderRect, borderColor, selectColor, isSelected, hasFocus);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Handles the border drawing using the type set and the alpha blending settings.
        /// </summary>
        /// <param name="gfx"></param>
        protected virtual void DrawBorder(Graphics gfx, CrystalImageItem crystalImage)
        {
            // The model rectangle is zoomed here because PaintCrystalImage draws borders with a
            // scale-1 matrix; only the scroll offset is applied by the Graphics transform.
            Rectangle borderRect = this.GetZoomedRect(crystalImage.BorderRect);
            Color borderColor = crystalImage.BorderColor;
            Color cellSplitColor = this.CellSplitColor;
            bool isSelected = crystalImage.Selected;
            bool hasFocus = crystalImage.Focused;

            switch (this.BorderState)
            {
                case CrystalBorderState.CrystalFrameRectBorder:
                    this.DrawSolidBorder(gfx, borderRect, borderColor, isSelected, hasFocus);
                    break;

                case CrystalBorderState.CrystalRoundedRectBorder:
                    this.DrawRoundedBorder(gfx, borderRect, borderColor, isSelected, hasFocus);
                    break;

                case CrystalBorderState.CrystalSplitRectBorder:
                    this.DrawSplitBorder(gfx, borderRect, borderColor, cellSplitColor, isSelected, hasFocus);
                    break;

                case CrystalBorderState.CrystalRoundedRectFilledBorder:
                    this.DrawRoundedFilledBorder(gfx, crystalImage);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Handles the drawing of in image title under an image.  Draws the text in a box the size of the image.
        /// </summary>
        /// <param name="gfx"></param>
        protected virtual void DrawImageTitle(Graphics gfx, Rectangle textRect, Color borderColor, string textTitle, bool showBorder)
        {
            // no image title, or can't show it, no need to continue
            if (this.ShowText == false || textTitle.Length < 1)
                return;

            // disallow showing the border if the state is rounded filled, not used in that state
            if (this.BorderState == CrystalBorderState.CrystalRoundedRectFilledBorder)
                showBorder = false;

            // are we blending?
            if (this.UseAlphaBlending)
            {
                borderColor = Color.FromArgb(this.AlphaBlendValue, borderColor.R, borderColor.G, borderColor.B);
            }
            StringFormatFlags flags = StringFormatFlags.NoWrap;


            StringFormat formatNoWrap = new StringFormat(flags);
            formatNoWrap.Alignment = StringAlignment.Center;
            formatNoWrap.Trimming = StringTrimming.EllipsisCharacter;

            Brush selBrush = new SolidBrush(borderColor);

            if (showBorder)
                gfx.FillRectangle(selBrush, textRect);

            // Only the file name part of the title is shown; the text color switches to the
            // selected color when the caption background is drawn.
            string title = CrystalTools.GetFileNameWithoutPath(textTitle);

            if (showBorder)
                selBrush = new SolidBrush(this.CellSelectedTextColor);
            else
                selBrush = new SolidBrush(this.CellTextColor);

            if (title != null && title.Length > 0)
            {
                gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                gfx.DrawString(title, this.Font, selBrush, textRect, formatNoWrap);
            }
        }

        /// <summary>
        /// Handles the drawing of in image title under an image.  Draws the text in a box the size of the image.
        /// </summary>
        /// <param name="gfx"></param>
        protected virtual void DrawImageTitle(Graphics gfx, CrystalImageItem crystalImage)
        {
            // no image title, or can't show it, no need to continue
            if (this.ShowText == false || crystalImage == null || crystalImage.ImageName.Length < 1)
                return;

            // The caption background only appears for selected items and is suppressed in the
            // rounded filled style, where DrawRoundedFilledBorder has already filled behind the
            // caption.
            bool showBorder = crystalImage.Selected;
            Color borderColor = crystalImage.BorderColor;
            Rectangle dispRect = this.GetZoomedRect(crystalImage.TextRect);
            string stringTitle = crystalImage.ImageName;

            // disallow showing the border if the state is rounded filled, not used in that state
            // are we blending?
            if (this.UseAlphaBlending)
            {
                borderColor = Color.FromArgb(this.AlphaBlendValue, borderColor.R, borderColor.G, borderColor.B);
            }

            StringFormatFlags flags = StringFormatFlags.NoWrap;

            // Centered, single line, with an ellipsis when the name is wider than the cell.
            StringFormat formatNoWrap = new StringFormat(flags);
            formatNoWrap.Alignment = StringAlignment.Center;
            formatNoWrap.Trimming = StringTrimming.EllipsisCharacter;

            Brush selBrush = new SolidBrush(borderColor);

            if (showBorder && this.BorderState != CrystalBorderState.CrystalRoundedRectFilledBorder)
                gfx.FillRectangle(selBrush, dispRect);
            selBrush.Dispose();

            string title = CrystalTools.GetFileNameWithoutPath(stringTitle);

            // Selected items use the selected text color even in the rounded filled style, where
            // no caption background is drawn here.
            if (showBorder)
                selBrush = new SolidBrush(this.CellSelectedTextColor);
            else
                selBrush = new SolidBrush(this.CellTextColor);

            // A copy of the control font is made so it can be disposed at the end of the call
            // along with the brush and format.
            Font displayFont = new Font(this.Font.FontFamily, this.Font.Size, this.Font.Style, this.Font.Unit);

            if (title != null && title.Length > 0)
            {
                gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                gfx.DrawString(title, displayFont, selBrush, dispRect, formatNoWrap);
            }

            selBrush.Dispose();
            displayFont.Dispose();
            formatNoWrap.Dispose();
        }

        /// <summary>
        /// Based on the zoom factor value, this method will attempt to scale the image to the proper factor and then paint it.
        /// The title is then drawn for the image.
        /// If zoom is changes this does not repaint the control. We let the Paint event handler deal with repainting.
        /// </summary>
        /// <param name="gfx"></param>
        /// <param name="imageItem"></param>
        protected virtual void PaintCrystalImage(Graphics gfx, CrystalImageItem crystalImage)
        {
            // Blocks a nested OnPaint while this item draws; cleared at the end whether or not a
            // thumbnail was found.
            this._controlPainting = true;

            // A synchronous load from disk is only attempted while the controller's thumbnail
            // thread is not running, so painting does not compete with the background loader.
            Image getImage = this.GetThumbnailImage(ref crystalImage, !this.GridController.ThumbnailThreadRunning);

            if (getImage != null)
            {
                // reset prior to drawing 
                this.SetupMainImageMatrix(gfx, 1.0F);

                this.DrawBorder(gfx, crystalImage);
                this.DrawImageTitle(gfx, crystalImage);

                int displayX = 0;
                int displayY = 0;

                // contains our optimized image and default image if old
                displayX = CrystalTools.GetOffset(crystalImage.ImageRect.Width, getImage.Width, crystalImage.ImageRect.Left);
                displayY = CrystalTools.GetOffset(crystalImage.ImageRect.Height, getImage.Height, crystalImage.ImageRect.Top);

                // setup drawing for our thumbnail
                this.SetupMainImageMatrix(gfx);

                gfx.DrawImage(getImage, displayX, displayY, getImage.Width, getImage.Height);
            }

            this._controlPainting = false;
        }

        /// <summary>
        /// Headers are drawn only when ShowHeaders is on, the item is not null and the grid is
        /// vertical.
        /// </summary>
        protected virtual void PaintGroupImage(Graphics gfx, CrystalGroupItem groupItem)
        {
            if (this.ShowHeaders == false)
                return;

            if (groupItem == null)
                return;

            if (this.Orientation == Orientation.Horizontal)
                return;


            this._controlPainting = true;

            // the icons take the zoom, as thumbnails do; the title is drawn unscaled in its zoomed rect
            this.SetupMainImageMatrix(gfx);

            // draw the expand or collapse icons
            if (groupItem.Collapsed)
            {
                gfx.DrawImage(this.HeaderStyle.CollapsedImage,
                                groupItem.ToggleRect.X, groupItem.ToggleRect.Y, this.HeaderStyle.CollapsedImage.Width, this.HeaderStyle.CollapsedImage.Height);
            }
            else
            {
                gfx.DrawImage(this.HeaderStyle.ExpandedImage,
                              groupItem.ToggleRect.X, groupItem.ToggleRect.Y, this.HeaderStyle.ExpandedImage.Width, this.HeaderStyle.ExpandedImage.Height);
            }

            // visible if we are in horizontal, show the image
            gfx.DrawImage(groupItem.FullImage, groupItem.ImageRect.X, groupItem.ImageRect.Y, groupItem.FullImage.Width, groupItem.FullImage.Height);
            this.SetupMainImageMatrix(gfx, 1.0F);

            bool showBorder = groupItem.Selected;
            Color borderColor = groupItem.BorderColor;
            Rectangle dispRect = this.GetZoomedRect(groupItem.TextRect);
            string stringTitle = groupItem.ImageName;

            // disallow showing the border if the state is rounded filled, not used in that state
            // are we blending?
            if (this.UseAlphaBlending)
            {
                borderColor = Color.FromArgb(this.AlphaBlendValue, borderColor.R, borderColor.G, borderColor.B);
            }

            StringFormatFlags flags = StringFormatFlags.NoWrap;

            StringFormat formatNoWrap = new StringFormat(flags);
            formatNoWrap.Alignment = StringAlignment.Near;
            // Header captions are left-aligned and always use CellTextColor, unlike thumbnail
            // captions, which are centered and switch color when selected.
            formatNoWrap.Trimming = StringTrimming.EllipsisCharacter;

            Brush selBrush = new SolidBrush(borderColor);

            if (showBorder && this.BorderState != CrystalBorderState.CrystalRoundedRectFilledBorder)
                gfx.FillRectangle(selBrush, dispRect);
            selBrush.Dispose();

            string title = CrystalTools.GetFileNameWithoutPath(stringTitle);

            selBrush = new SolidBrush(this.CellTextColor);

            Font displayFont = new Font(this.Font.FontFamily, this.Font.Size, this.Font.Style, this.Font.Unit);

            if (title != null && title.Length > 0)
            {
                gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                gfx.DrawString(title, displayFont, selBrush, dispRect, formatNoWrap);
            }

            selBrush.Dispose();
            displayFont.Dispose();
            formatNoWrap.Dispose();

            this._controlPainting = false;
        }

        /// <summary>
        /// Three-step fallback: the controller's optimized image pool, then a load from the file
        /// system when allowed, then a default thumbnail sized to the item's ImageRect. The result
        /// is never null, so PaintCrystalImage always draws something. The item is passed by ref
        /// because the controller calls take it that way.
        /// </summary>
        protected virtual Image GetThumbnailImage(ref CrystalImageItem crystalImage, bool retryThumbnail)
        {
            // attempt to get an optimized image from our pool
            Image getImage = this.GridController.GetOptimizedThumbnailImage(ref crystalImage);

            // if we could not find an optimized image, store, and the retryThumbnail flag is still set, attempt to go out and collect the image
            if (getImage == null && retryThumbnail)
            {
                // attempt to go pull the thumbnail image from the file system
                if (this.GridController.CollectThumbnailImage(ref crystalImage, false))
                    getImage = crystalImage.ThumbnailImage;
            }

            // what am I going to show if all this fails
            if (getImage == null)
                getImage = CrystalTools.GetDefaultThumbnail(System.Reflection.Assembly.GetAssembly(typeof(CrystalImageGridView)), crystalImage.ImageRect);

            return getImage;
        }

        /// <summary>
        /// Moves the rectangle 3 pixels right and adds 3 pixels of height; (10,10,185,185) becomes
        /// (13,10,185,188).
        /// </summary>
        protected virtual Rectangle GetAdjustedBorderRect(Rectangle borderRect)
        {
            return new Rectangle(borderRect.Left + 3, borderRect.Top, borderRect.Width, borderRect.Height + 3);
        }

        /// <summary>
        /// Defines the height of the text displayed for each item in the grid.  
        /// </summary>
        /// <returns></returns>
        public virtual int GetUnscaledTextHeight()
        {
            // At zoom 1 this is simply the font height plus 5.
            return GetTextHeight(1.0F);
        }

        /// <summary>
        /// Defines the height of the text displayed for each item in the grid.  
        /// </summary>
        /// <param name="zoom"></param>
        /// <returns></returns>
        public virtual int GetTextHeight(float zoom)
        {
            // The height is divided by the zoom, so it grows when zooming out: a 13-pixel font
            // gives 18 at zoom 1 and 36 at zoom 0.5. Once scaled back down by the zoom, the
            // caption keeps a constant on-screen height.
            int height = this.Font.Height + 5;

            return Convert.ToInt32(height * (1.0F / zoom));
        }

        #endregion

        #region Grid Controller handlers

        /// <summary>
        /// Updates the view to show any images that may need updating.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridController_ImageUpdated(object sender, EventArgs e)
        {
            // if the controller is null, no need to do anything
            if (this._gridController == null)
                return;

            // if the controller does not have a grid model attahced, we can't sync, no mapping, no need to go on
            if (this._gridController.GridModel == null)
                return;

            // The event args are cast without checking, so the controller must raise this event
            // with CrystalImageUpdateEventArgs; the view repaints only when the updated image is
            // in the visible area.
            CrystalImageUpdateEventArgs args = (CrystalImageUpdateEventArgs)e;

            // if the image can be seen, repaint the view
            if (this._gridController.GridModel.ImageVisible(this.AutoScrollPosition, args.updatedImage, false) == true)
                this.Invalidate();
        }

        /// <summary>
        /// Updates the view to show the new virtual grid based on a grid update.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _gridController_VirtualGridUpdated(object sender, EventArgs e)
        {
            // Any change to the controller's virtual grid resets focus and re-lays out through
            // DrawGrid.
            this.DrawGrid();
        }

        #endregion

        protected virtual void DrawSelectionRect(Graphics gfx)
        {
            if (this.IsDrawingFocusRect())
            {
                // The band's moving corner is taken from the current cursor position, not from a
                // stored point, so the band follows the mouse at each repaint.
                Rectangle selectRect = this.GetSelectionRect(this.PointToClient(Control.MousePosition));
                gfx.FillRectangle(_selectionBrush, selectRect);
                gfx.DrawRectangle(_framePen, selectRect);
            }
        }

        /// <summary>
        /// Normalizes the anchor and current point into a rectangle with positive size: anchor
        /// (200,80) and current (120,150) give (120,80,80,70). The current point is shifted by
        /// scroll, like the anchor.
        /// </summary>
        protected virtual Rectangle GetSelectionRect(Point mousePosition)
        {
            Point currentLocation = this.GetVirtualMouseLocation(mousePosition);

            // load the selection rect info
            return new Rectangle(Math.Min(_mouseDownLocation.X, currentLocation.X),
                                 Math.Min(_mouseDownLocation.Y, currentLocation.Y),
                                 Math.Abs(currentLocation.X - _mouseDownLocation.X),
                                 Math.Abs(currentLocation.Y - _mouseDownLocation.Y));
        }

        /// <summary>
        /// Centers the focused item if there is one, otherwise scrolls back to the origin; the flag
        /// keeps the resulting size events from repositioning again.
        /// </summary>
        protected virtual void SetScrollPosition()
        {
            this._internalResize = true;

            if (this._focusedImage != null)
            {
                this.CenterCrystalImage(this.FocusedImage);
            }
            else
            {
                this.AutoScrollPosition = new Point(0, 0);
            }

            this._internalResize = false;
        }

        /// <summary>
        /// Some controls that derive this control, may want to display a different number of images per row or 
        /// different size for the hight or width of the grid. This may vary base on orientation. By default, 
        /// this method is called when the grid repositions items to determine the GridImages.
        /// </summary>
        public virtual void CalculateGridImages()
        {
            if (this.Parent != null)
            {
                int displayImagesAcross;

                // Counts are based on the parent's size, not this control's. With parent 600x400,
                // margin 5, zoom 1 and cells of 190: across (600 - 10) / 190 = 3, down (400 - 10)
                // / 190 = 2, both floored at 1. Math.Max keeps a tiny zoom from dividing by zero.
                displayImagesAcross = ((this.Parent.Width - Convert.ToInt32(GridMargin * 2 * _zoom)) / Math.Max(1, Convert.ToInt32(this.CellWidth * _zoom)));
                if (displayImagesAcross < 1)
                    displayImagesAcross = 1;

                // here we figure out how many images we can display based on the zoom factor
                int displayImagesHigh = ((this.Parent.Height - Convert.ToInt32(GridMargin * 2 * _zoom)) / Math.Max(1, Convert.ToInt32(this.CellHeight * _zoom)));
                if (displayImagesHigh < 1)
                    displayImagesHigh = 1;

                int displayImagesTotal = displayImagesAcross * displayImagesHigh;

                // we display thumbnail images
                {
                    // Both cell counts are stored before GridImages is assigned because its setter
                    // reads _displayCellsHoriz to size the vertical bleed.
                    this._displayCellsHoriz = displayImagesAcross;
                    this._displayCellsVert = displayImagesHigh;
                    GridImages = displayImagesTotal;
                }
            }
        }

        /// <summary>
        /// Needs a non-empty model and a parent; without a parent nothing is recalculated, and the
        /// stored layout values wait for the next call.
        /// </summary>
        protected virtual void RepositionGrid()
        {
            if (!this.IsModelControllerSafe())
                return;

            if (this.Parent != null)
            {
                this.CalculateGridImages();

                this._internalResize = true;

                // The model rebuilds cell positions in unzoomed units; the scroll area then scales
                // them, so a 2000x190 virtual grid at zoom 0.5 gives an AutoScrollMinSize of
                // 1000x95.
                this.GridController.GridModel.CalculateVirtualGrid();

                // set min auto size
                Size controlSize = this.GridController.GridModel.VirtualSize;
                controlSize.Height = Convert.ToInt32(controlSize.Height * this._zoom);
                controlSize.Width = Convert.ToInt32(controlSize.Width * this._zoom);
                this.AutoScrollMinSize = controlSize;

                this._internalResize = false;

                // Scrolling is fixed after the new scroll area is in place, so centering the
                // focused item uses the new sizes.
                this.SetScrollPosition();

                this.Invalidate();
            }
        }

        /// <summary>
        /// This method should not be called unless the underlying data source for the CrystalCollector has been changed. It
        /// is called this way to determine how to layout the grid accordingly based on the current proportions of the control.
        /// If we do not have a data model, and this method is called then we will invalidate the control and turn of tooltips. 
        /// No further action necessary.
        /// </summary>
        public virtual void DrawGrid()
        {
            // we  don't have the model, that's just a wipeout otherwise
            if (!this.IsModelControllerSafe())
            {
                // With no usable model the view is cleared and tooltips are disabled so stale item
                // text is not shown.
                this.Invalidate();
                this._toolTip.Active = false;
                return;
            }

            // Clearing focus first makes SetScrollPosition scroll to the origin instead of
            // centering an item from the old data.
            this._focusedImage = null;
            RepositionGrid();
        }

        protected virtual Point GetVirtualMouseLocation(Point mouseLocation)
        {
            // AutoScrollPosition is negative when scrolled, and inverting the translation adds its
            // magnitude back. A click at (100,40) with scroll (-300,0) maps to content point
            // (400,40). The scale is fixed at 1, so the result is in zoomed content pixels, not
            // divided by the zoom.
            Point loc = mouseLocation;
            float scaleFactor = 1.0f;

            Matrix transform = new Matrix(scaleFactor, 0, 0, scaleFactor, 0, 0);
            transform.Translate(this.AutoScrollPosition.X * (1.0f / scaleFactor),
                                this.AutoScrollPosition.Y * (1.0f / scaleFactor));
            transform.Invert();

            Point[] pts = { loc };
            transform.TransformPoints(pts);
            return pts[0];
        }

        protected Point GetVirtualMouseLocation(MouseEventArgs e)
        {
            return this.GetVirtualMouseLocation(e.Location);
        }

        /// <summary>
        /// Handles firing the CrystalImageClicked event.
        /// </summary>
        /// <param name="selectedImage"></param>
        protected virtual void UpdateCrystalImageClicked(int startIndex, int currentIndex, bool multiSelect, CrystalImageItem selectedImage)
        {
            // No args are built when nobody listens.
            if (this.CrystalImageClicked != null)
            {
                CrystalImageSelectEventArgs args = new CrystalImageSelectEventArgs(selectedImage);
                args.MultiSelect = multiSelect;
                // For a Shift range the two indices are ordered so StartIndex is never above
                // EndIndex: anchor 7 and clicked 3 give 3 to 7. Otherwise both equal the clicked
                // index, and a -1 anchor is ignored.
                if (args.MultiSelect == true)
                {
                    // if this is true then startIndex is getting shifted by the seleciton rect drawing routines
                    // so we need to know where it is no matter what, so do nothing.
                    if (startIndex < currentIndex)
                    {
                        args.StartIndex = startIndex;
                        args.EndIndex = currentIndex;
                    }
                    else
                    {
                        args.StartIndex = currentIndex;
                        args.EndIndex = startIndex;
                    }
                }
                else
                {
                    args.MultiSelect = false;
                    args.StartIndex = currentIndex;
                    args.EndIndex = currentIndex;
                }

                this.CrystalImageClicked(this, args);
            }
        }

        /// <summary>
        /// Runs a SelectionChanged event handler, on its UI thread when the target is a control.
        /// </summary>
        /// <param name="updateDelegate"></param>
        /// <param name="args"></param>
        protected virtual void UpdateSelectionChangedDelegate(Delegate updateDelegate, EventArgs args)
        {
            // Handlers whose target is a Control are run synchronously on that control's thread
            // with Invoke; if its handle is not created yet the handler is skipped. Static
            // handlers and non-control targets run directly on the calling thread.
            if (updateDelegate.Target is Control)
            {
                Control uicontrol = (Control)updateDelegate.Target;
                if (uicontrol != null && uicontrol.IsHandleCreated)
                {
                    uicontrol.Invoke(updateDelegate, new object[] { this, args });
                }
            }
            else
                //this is designed for faster invocation when was not created by a UI thread
                updateDelegate.DynamicInvoke(new object[] { this, args });
        }

        /// <summary>
        /// Handles firing the SelectionChanged event.
        /// </summary>
        /// <param name="selectedImage"></param>
        protected virtual void UpdateSelectionChanged(List<CrystalImageItem> selectedItems)
        {
            // Each subscriber is called separately so that each can be marshalled to its own UI
            // thread.
            if (this.SelectionChanged != null)
            {
                CrystalSelectionChangedEventArgs args = new CrystalSelectionChangedEventArgs(selectedItems);

                Delegate[] invokes = SelectionChanged.GetInvocationList();
                // run each event handler on it's hosting class's UI thread
                foreach (Delegate d in invokes)
                    UpdateSelectionChangedDelegate(d, args);
            }
        }

        public virtual void CenterCrystalImage(CrystalImageItem imageItem)
        {
            if (!this.IsModelControllerSafe() || imageItem == null)
                return;

            // Scrolls so the item's zoomed cell center lies at the view's center along the
            // orientation's axis and the other axis returns to 0. Horizontal example at zoom 1:
            // cell X 1000, width 190, view width 600 gives 1000 - 300 + 95 = 795. WinForms clamps
            // the value to the scroll range.
            Point ptMove;
            Rectangle r = imageItem.CellRect;
            Point p = r.Location;
            ptMove = new Point(Convert.ToInt32(p.X * this._zoom), Convert.ToInt32(imageItem.CellRect.Location.Y * this._zoom));

            if (this._orientation == Orientation.Horizontal)
            {
                ptMove.X -= this.Width / 2;
                ptMove.X += Convert.ToInt32(imageItem.CellRect.Width * this._zoom) / 2;
                ptMove.Y = 0;
                this.AutoScrollPosition = ptMove;
            }
            else
            {
                ptMove.Y -= this.Height / 2;
                ptMove.Y += Convert.ToInt32(imageItem.CellRect.Height * this._zoom) / 2;
                ptMove.X = 0;
                this.AutoScrollPosition = ptMove;
            }
        }

        public virtual void SelectImage(CrystalImageItem theImage)
        {
            this.SelectImage(theImage, true, true);
        }

        /// <summary>
        /// Applies the click rules against the previously focused item, moves focus to theImage,
        /// optionally scrolls it into view, then raises the click and selection events and
        /// repaints. A null image only clears focus and reports the selection.
        /// </summary>
        public virtual void SelectImage(CrystalImageItem theImage, bool scrollIntoView, bool fireEvents)
        {
            if (!this.IsModelControllerSafe())
            {
                this.UpdateSelectionChanged(null);
                return;
            }

            int newIndex = this.GridController.GridModel.GetImageIndex(theImage);
            // The modifier rules only apply when something was focused before; the first selection
            // skips straight to focusing the new item.
            if (this._focusedImage != null)
            {
                // Ctrl keeps the selection and drops the Shift anchor; the old item loses its
                // focus flag here because the new one takes it below.
                if (this.CtrlKeyPressed)
                {
                    this._focusedImage.Focused = false;
                    this._startSelectIndex = -1;
                }
                else if (this.ShiftKeyPressed)
                {
                    // Shift replaces the selection with the range between the anchor and the new
                    // index, in either direction. With the old focus at index 3 as anchor,
                    // clicking 7 selects 3 to 7 and clicking 1 selects 1 to 3. The anchor stays
                    // fixed for later Shift clicks.
                    this.GridController.GridModel.ClearSelectedImageList();

                    if (this._startSelectIndex == -1)
                        this._startSelectIndex = this.GridController.GridModel.GetImageIndex(this._focusedImage);

                    if (this._startSelectIndex < newIndex)
                        this.GridController.GridModel.SelectImages(this._startSelectIndex, newIndex);
                    else
                        this.GridController.GridModel.SelectImages(newIndex, this._startSelectIndex);
                }
                else if (this.RightMouseButtonClick == false)
                {
                    // A plain left click resets the anchor and clears the selection; a right click
                    // falls through and keeps it.
                    this._startSelectIndex = -1;
                    this.GridController.GridModel.ClearSelectedImageList();
                }
            }

            this._focusedImage = theImage;
            if (this._focusedImage != null)
            {
                // Ctrl toggles the clicked item, so Ctrl-clicking a selected item deselects it
                // while it still takes focus.
                if (this.CtrlKeyPressed)
                    this._focusedImage.Selected = !this._focusedImage.Selected;
                else
                    this._focusedImage.Selected = true;

                this._focusedImage.Focused = true;

                if (scrollIntoView == true)
                {
                    // find out if we should fix the view to ensure the image can be seen.
                    bool visible = this.GridController.GridModel.ImageVisible(this.AutoScrollPosition, theImage);

                    if (visible == false)
                    {
                        Rectangle itemRect = this.GetZoomedRect(this._focusedImage.CellRect);

                        this.AutoScrollPosition = itemRect.Location;
                    }
                }

                if (fireEvents == true)
                    this.UpdateCrystalImageClicked(this._startSelectIndex, newIndex, this.ShiftKeyPressed, this._focusedImage);
            }

            // The selection event is raised even when theImage is null, with whatever the model
            // reports as selected.
            this.UpdateSelectionChanged(this.GridController.GridModel.GetSelectedImageList());
            this.Invalidate();
        }

        protected virtual void ToggleCrystalGroup(CrystalGroupItem groupItem)
        {
            // Collapsing or expanding changes which items take cells, so the whole grid is laid
            // out again.
            groupItem.Collapsed = !groupItem.Collapsed;
            this.RepositionGrid();
        }

        protected virtual void SetupMainImageMatrix(Graphics gfx, float zoomScale)
        {
            // Matrix.Scale prepends by default, so points are scaled first, then shifted by the
            // scroll offset. Drawing at unzoomed X 200 with zoom 0.5 and scroll X -100 lands at
            // 200 * 0.5 - 100 = 0.
            gfx.ResetTransform();
            Matrix m = new Matrix();
            m.Translate(this.AutoScrollPosition.X, this.AutoScrollPosition.Y);
            m.Scale(zoomScale, zoomScale);
            gfx.Transform = m;
            // change here to alter smoothing
            gfx.InterpolationMode = this._interpolationMode;
        }

        /// <summary>
        /// sets up the transform matrix for the image rendering.
        /// </summary>
        /// <param name="gfx"></param>
        protected virtual void SetupMainImageMatrix(Graphics gfx)
        {
            SetupMainImageMatrix(gfx, this._zoom);
        }

        /// <summary>
        /// Ok, here we will get the adjusted lower top of the zoomed rectangle.
        /// If the loc is 10, 10 and the zoom is .5, the returned value will be 20 by 20.
        /// if the zooom is 1.5, 6 by 6.
        /// Use this to adjust by 1, and to do the measurements for the upper left of the zoom rectangle.
        /// Don't use this to adjust an image, use GetZoomedRect for that instead.
        /// </summary>
        /// <param name="startPos"></param>
        /// <param name="zoom"></param>
        /// <returns></returns>
        protected virtual int GetAdjustedStartPosition(int startPos, float zoom, float units)
        {
            // Divides by the zoom to go from zoomed to unzoomed positions, scaled by units; 30 at
            // zoom 1.5 gives 20.
            return Convert.ToInt32(startPos * ((double)units / (double)zoom));
        }

        protected virtual int GetAdjustedStartPosition(int startPos, float zoom)
        {
            return GetAdjustedStartPosition(startPos, zoom, 1.0F);
        }

        protected virtual int GetAdjustedStartPosition(int startPos)
        {
            return GetAdjustedStartPosition(startPos, this.ZoomFactor, 1.0F);
        }

        /// <summary>
        /// Scales the location and size of the rectangle by the current zoom factor.
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public Rectangle GetZoomedRect(Rectangle rect)
        {
            // Each member is multiplied and rounded on its own; (100,50,190,190) at zoom 0.5
            // becomes (50,25,95,95).
            return new Rectangle()
            {
                X = Convert.ToInt32(rect.X * (double)this._zoom),
                Y = Convert.ToInt32(rect.Y * (double)this._zoom),
                Width = Convert.ToInt32(rect.Width * (double)this._zoom),
                Height = Convert.ToInt32(rect.Height * (double)this._zoom)
            };
        }

        public Point GetZoomedLocation(CrystalImageItem theImage)
        {
            // A null item gives the origin rather than failing.
            Point loc = new Point(0, 0);

            if (theImage == null)
                return loc;

            Rectangle itemRect = theImage.CellRect;
            itemRect = this.GetZoomedRect(itemRect);
            loc = itemRect.Location;

            return loc;
        }
        
        public int GetZoomedCellWidth()
        {
            // Zoomed step between cells, margin included; 190 at zoom 1.5 gives 285.
            return Convert.ToInt32((double)this.CellWidth * this.ZoomFactor);
        }

        public int GetZoomedCellHeight()
        {
            return Convert.ToInt32((double)this.CellHeight * this.ZoomFactor);
        }

        public int GetZoomedGridMargin()
        {
            return Convert.ToInt32((double)GridMargin * this.ZoomFactor);
        }

        /// <summary>
        /// Schedules zoom event handlers to be run on UI thread if it exists.
        /// </summary>
        /// <param name="updateDelegate"></param>
        /// <param name="eventArgs"></param>
        protected virtual void UpdateZoomDelegate(Delegate updateDelegate, CrystalZoomEventArgs eventArgs)
        {
            //targets derived from the UI will be automatically marshaled back to the UI thread; others may need to be
            if (updateDelegate.Target is Control)
            {
                Control uicontrol = (Control)updateDelegate.Target;
                if (uicontrol != null && uicontrol.IsHandleCreated)
                {
                    uicontrol.Invoke(updateDelegate, new object[] { this, eventArgs });
                }
            }
            else
                updateDelegate.DynamicInvoke(new object[] { this, eventArgs });
        }

        /// <summary>
        /// Notifies subscribers of zoom event that it occurred.
        /// </summary>
        /// <param name="eventArgs"></param>
        protected virtual void UpdateZoomSubscribers(CrystalZoomEventArgs eventArgs)
        {
            if (this.CrystalZoomEvent != null)
            {
                Delegate[] invokes = this.CrystalZoomEvent.GetInvocationList();
                // run each event handler on it's hosting class's UI thread
                foreach (Delegate d in invokes)
                    UpdateZoomDelegate(d, eventArgs);
            }
        }

        protected virtual void ProcessZoomWheelEvent(bool zoomUp)
        {
            // Only reports the request with direction, a scrollable size mode and the current
            // factor; the subscriber must set ZoomFactor for the view to change.
            CrystalZoomEventArgs eventArgs = new CrystalZoomEventArgs(zoomUp, SizeMode.Scrollable, this.ZoomFactor);
            UpdateZoomSubscribers(eventArgs);
        }


        public virtual void MoveToFirstImage()
        {
            MoveToFirstImage(true, true);
        }

        /// <summary>
        /// Focuses and selects index 0 using the same modifier rules as a click.
        /// </summary>
        public virtual void MoveToFirstImage(bool scrollIntoView, bool fireEvents)
        {
            if (!this.IsModelControllerSafe())
                return;

            if (this.GridController.GridModel.Count > 0)
            {
                CrystalImageItem newFocusedImage = this.GridController.GridModel[0];
                this.SelectImage(newFocusedImage, scrollIntoView, fireEvents);
            }
        }

        public virtual void MoveToLastImage()
        {
            MoveToLastImage(true, true);
        }

        public virtual void MoveToLastImage(bool scrollIntoView, bool fireEvents)
        {
            if (!this.IsModelControllerSafe())
                return;

            int imageCount = this.GridController.GridModel.Count;
            if (imageCount > 0)
            {
                CrystalImageItem newFocusedImage = this.GridController.GridModel[imageCount - 1];
                this.SelectImage(newFocusedImage, scrollIntoView, fireEvents);
            }
        }

        public virtual void MoveToLeftImage()
        {
            MoveToLeftImage(true, true);
        }

        /// <summary>
        /// Steps back one index in model order; nothing happens without a focused item or at the
        /// first item.
        /// </summary>
        public virtual void MoveToLeftImage(bool scrollIntoView, bool fireEvents)
        {
            if (!this.IsModelControllerSafe())
                return;

            if (this._focusedImage == null)
                return;

            int currentIndex = this.GridController.GridModel.GetImageIndex(this._focusedImage);
            if (currentIndex > -1)
            {
                int moveIndex = currentIndex - 1;
                if ((moveIndex >= 0) && (moveIndex < this.GridController.GridModel.Count))
                {
                    CrystalImageItem newFocusedImage = this.GridController.GridModel[moveIndex];
                    this.SelectImage(newFocusedImage, scrollIntoView, fireEvents);
                }
            }
        }

        public virtual void MoveToRightImage()
        {
            MoveToRightImage(true, true);
        }

        public virtual void MoveToRightImage(bool scrollIntoView, bool fireEvents)
        {
            if (!this.IsModelControllerSafe())
                return;

            if (this._focusedImage == null)
                return;

            int currentIndex = this.GridController.GridModel.GetImageIndex(this._focusedImage);
            if (currentIndex > -1)
            {
                int moveIndex = currentIndex + 1;
                if ((moveIndex >= 0) && (moveIndex < this.GridController.GridModel.Count))
                {
                    CrystalImageItem newFocusedImage = this.GridController.GridModel[moveIndex];
                    
                    // OK, we're going to want to scroll the view over by one image if we have exceeded the currently
                    // visible range.
                    this.SelectImage(newFocusedImage, false, fireEvents);

                    if (scrollIntoView == false)
                        return;


                    if (this.Orientation == Orientation.Horizontal)
                    {
                        // When the new item is out of view, the view scrolls to the right edge of
                        // the item DisplayCellsHoriz positions back. With 3 cells across, moving
                        // to index 5 scrolls to the right edge of item 2, so items 3 to 5 are
                        // shown.
                        int scrollIndex = moveIndex - this.DisplayCellsHoriz;
                        if ((scrollIndex > 0) && (this.GridController.GridModel.ImageVisible(this.AutoScrollPosition, newFocusedImage) == false))
                        {
                            CrystalImageItem scrollImage = this.GridController.GridModel[scrollIndex];
                            if (scrollImage != null)
                                this.ScrollRightToImage(scrollImage);
                        }
                    }
                    else
                    {
                        // For vertical grids the reference item is one full screen back; with 4
                        // across and 2 down, moving to index 9 scrolls to the bottom of item 1's
                        // row, showing rows 1 and 2, which contain index 9.
                        int scrollIndex = moveIndex - (this.DisplayCellsHoriz * this.DisplayCellsVert);
                        if ((scrollIndex > 0) && (this.GridController.GridModel.ImageVisible(this.AutoScrollPosition, newFocusedImage) == false))
                        {
                            CrystalImageItem scrollImage = this.GridController.GridModel[scrollIndex];
                            if (scrollImage != null)
                                this.ScrollDownToImage(scrollImage);
                        }
                    }
                }
            }
        }

        public virtual void MoveUpImage()
        {
            MoveUpImage(true, true);
        }

        /// <summary>
        /// Up and down only work in vertical grids, where a row is DisplayCellsHoriz items. With 4
        /// across, index 6 moves to 2, and index 1 would give -3 and is ignored.
        /// </summary>
        public virtual void MoveUpImage(bool scrollIntoView, bool fireEvents)
        {
            if (!this.IsModelControllerSafe())
                return;

            if (this._focusedImage == null)
                return;

            if (this.Orientation == Orientation.Horizontal)
                return;

            int currentIndex = this.GridController.GridModel.GetImageIndex(this._focusedImage);
            if (currentIndex > -1)
            {
                int moveIndex = currentIndex - this.DisplayCellsHoriz;
                if ((moveIndex >= 0) && (moveIndex < this.GridController.GridModel.Count))
                {
                    CrystalImageItem newFocusedImage = this.GridController.GridModel[moveIndex];
                    this.SelectImage(newFocusedImage, scrollIntoView, fireEvents);
                }
            }
        }

        public virtual void MoveDownImage()
        {
            MoveDownImage(true, true);
        }

        public virtual void MoveDownImage(bool scrollIntoView, bool fireEvents)
        {
            if (!this.IsModelControllerSafe())
                return;

            if (this._focusedImage == null)
                return;

            if (this.Orientation == Orientation.Horizontal)
                return;

            int currentIndex = this.GridController.GridModel.GetImageIndex(this._focusedImage);
            if (currentIndex > -1)
                this.ScrollDownImageVert(currentIndex, scrollIntoView, fireEvents);
        }

        /// <summary>
        /// Moves one row down if that index exists. SelectImage may already scroll the item to the
        /// top-left; the extra check then scrolls by whole rows when the item is still out of view.
        /// </summary>
        private void ScrollDownImageVert(int currentIndex, bool scrollIntoView, bool fireEvents)
        {
            int moveIndex = currentIndex + this.DisplayCellsHoriz;
            if ((moveIndex >= 0) && (moveIndex < this.GridController.GridModel.Count))
            {
                CrystalImageItem newFocusedImage = this.GridController.GridModel[moveIndex];
                this.SelectImage(newFocusedImage, scrollIntoView, fireEvents);

                if (scrollIntoView == false)
                    return;

                int scrollIndex = moveIndex - (this.DisplayCellsHoriz * this.DisplayCellsVert);
                if ((scrollIndex > 0) && (this.GridController.GridModel.ImageVisible(this.AutoScrollPosition, newFocusedImage) == false))
                {
                    CrystalImageItem scrollImage = this.GridController.GridModel[scrollIndex];
                    if (scrollImage != null)
                        this.ScrollDownToImage(scrollImage);
                }
            }
        }

        private void ScrollDownToImage(CrystalImageItem scrollImage)
        {
            // Puts the top of the view at the bottom edge of the reference item's zoomed cell, so
            // that row scrolls just out of sight.
            Rectangle scrollRect = this.GetZoomedRect(scrollImage.CellRect);
            scrollRect.Y += scrollRect.Height;
            this.AutoScrollPosition = scrollRect.Location;
        }

        private void ScrollRightToImage(CrystalImageItem scrollImage)
        {
            // Puts the left of the view at the right edge of the reference item's zoomed cell, so
            // that column scrolls just out of sight.
            Rectangle scrollRect = this.GetZoomedRect(scrollImage.CellRect);
            scrollRect.X += scrollRect.Width;
            this.AutoScrollPosition = scrollRect.Location;
        }

        /// <summary>
        /// Keyboard version of the double-click: it raises the event for the focused item when it
        /// is selected, and logs any failure instead of throwing. Unlike the mouse path, it does
        /// not skip group headers.
        /// </summary>
        public virtual void EnterOnImage()
        {
            if (!this.IsModelControllerSafe())
                return;

            try
            {
                if (this.CrystalImageDoubleClicked != null && this._focusedImage.Selected)
                {
                    int currentIndex = this.GridController.GridModel.GetImageIndex(this._focusedImage);
                    CrystalImageSelectEventArgs args = new CrystalImageSelectEventArgs(this._focusedImage);
                    args.MultiSelect = false;
                    args.StartIndex = currentIndex;
                    args.EndIndex = currentIndex;
                    this.CrystalImageDoubleClicked(this, args);
                }
            }
            catch (Exception ex)
            {
                CrystalLogger.LogException("CrystalImageGridView EnterOnImage", ex);
            }
        }

        /// <summary>
        /// Handles key-down messages only and returns true when the key was used, so the caller
        /// stops routing it.
        /// </summary>
        public virtual bool ProcessKeystroke(ref Message msg, Keys keyData)
        {
            bool retValue = false;

            // check and see if we are key processing
            if (msg.Msg == KeyFilter.WM_KEYDOWN)
            {
                // Home, End and Return are compared against the full keyData, so with Shift or
                // Ctrl held they do not match and go to the default branch, which ignores them.
                switch ((int)keyData)
                {
                    case (int)Keys.Home:
                        MoveToFirstImage();
                        retValue = true;
                        break;
                        
                    case (int)Keys.End:
                        MoveToLastImage();
                        retValue = true;
                        break;

                    case (int)Keys.Return:
                        EnterOnImage();
                        retValue = true;
                        break;

                    default:
                        {
                            // check for CTRL + A or Select All
                            if ((keyData & Keys.KeyCode) == Keys.A)
                            {
                                if (this.CtrlKeyPressed == true)
                                {
                                    this.GridController.GridModel.SelectAllImages();
                                    this.Refresh();
                                    retValue = true;
                                }
                            }
                            // check and direction arrow keys
                            else if ((keyData & Keys.KeyCode) == Keys.Right)
                            {
                                MoveToRightImage();
                                retValue = true;
                            }
                            else if ((keyData & Keys.KeyCode) == Keys.Left)
                            {
                                MoveToLeftImage();
                                retValue = true;
                            }
                            else if ((keyData & Keys.KeyCode) == Keys.Up)
                            {
                                MoveUpImage();
                                retValue = true;
                            }
                            else if ((keyData & Keys.KeyCode) == Keys.Down)
                            {
                                MoveDownImage();
                                retValue = true;
                            }
                        }
                        break;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Keys are examined here, before WinForms' normal key routing, so arrow keys move through
        /// the grid instead of moving focus to other controls.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (this.ProcessKeystroke(ref msg, keyData))
            {
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
