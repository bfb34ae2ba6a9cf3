/*
 * Models one image in a browsable grid: its file location and name, images, layout rectangles,
 * selection state and file details. A group entry derives from it to hold a collapsible list of
 * items. Items are identified by the path built from location and name, which drives Equals and
 * GetHashCode, so two items for the same file are equal whatever their other state. A group makes
 * itself the Parent of every item in a list assigned to it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using System.Reflection;
using System.Drawing.Imaging;
using System.ComponentModel;

using Alletor.Crystal.Tools;

namespace Alletor.Crystal.Controls {

  [ToolboxItem(false)]
  public class CrystalImageItem {
    protected Color _borderColor;
    protected Rectangle _borderRect;
    protected Rectangle _cellRect;
    protected DateTime _creationTime;
    protected bool _focused;
    protected Image _fullImage;
    protected string _imageLocation;
    protected string _imageName;
    protected Rectangle _imageRect;
    protected DateTime _lastWriteTime;
    protected bool _modified;
    protected bool _selected;
    protected object _tag;
    protected Rectangle _textRect;
    protected string _thumbLocation;
    protected Image _thumbnailImage;
    private Image _optThumbnailImage;    // used to contain an original image if full mode not possible
    protected string _toolTipText;
    /// <summary>
    /// Format starts as JPEG and the detail strings start empty rather than null, so an item that
    /// was never filled in still reports a format and empty text.
    /// </summary>
    protected ImageFormat _imageFormat = ImageFormat.Jpeg;
    protected string _imageFormatString = string.Empty;
    protected string _imageSize = string.Empty;
    protected string _imageDimension = string.Empty;

    /// <summary>
    /// Set by CrystalGroupItem when a list holding this item is assigned to it. Otherwise it stays
    /// null until set directly.
    /// </summary>
    private CrystalGroupItem _parent;

    #region instance properties

    public virtual Image FullImage {
      get { return this._fullImage; }
      set { this._fullImage = value; }
    }

    public virtual Image ThumbnailImage {
      get { return this._thumbnailImage; }
      set { this._thumbnailImage = value; }
    }

    public virtual string ImageName {
      get { return this._imageName; }
      set { this._imageName = value; }
    }

    public virtual string ImageLocation {
      get { return this._imageLocation; }
      set { this._imageLocation = value; }
    }

    public virtual string ThumbLocation {
      get { return this._thumbLocation; }
      set { this._thumbLocation = value; }
    }

    public virtual string ImageFullPath {
      get {
        // Path.Combine adds a separator only when the location lacks one, so 'C:\pics' or
        // 'C:\pics\' with 'a.jpg' both give 'C:\pics\a.jpg'.
        if ((this.ImageLocation != null) && (this.ImageName != null))
          return Path.Combine(this.ImageLocation, this.ImageName);

        // A missing location or name gives an empty string, never null, which Equals and
        // GetHashCode rely on.
        return string.Empty;
      }
    }

    public Rectangle CellRect {
      get { return this._cellRect; }
      set { this._cellRect = value; }
    }

    public Rectangle ImageRect {
      get { return this._imageRect; }
      set { this._imageRect = value; }
    }

    public Rectangle BorderRect {
      get { return this._borderRect; }
      set { this._borderRect = value; }
    }

    public Rectangle TextRect {
      get { return this._textRect; }
      set { this._textRect = value; }
    }

    public bool Selected {
      get { return this._selected; }
      set { this._selected = value; }
    }

    public bool Focused {
      get { return this._focused; }
      set { this._focused = value; }
    }

    public Color BorderColor {
      get { return this._borderColor; }
      set { this._borderColor = value; }
    }

    public object Tag {
      get { return this._tag; }
      set { this._tag = value; }
    }

    public string ToolTipText {
      get { return this._toolTipText; }
      set { this._toolTipText = value; }
    }

    public DateTime LastWriteTime {
      get { return this._lastWriteTime; }
      set { this._lastWriteTime = value; }
    }

    public DateTime CreationTime {
      get { return this._creationTime; }
      set { this._creationTime = value; }
    }

    public ImageFormat ImageFormat {
      get { return this._imageFormat; }
      set { this._imageFormat = value; }
    }

    public string ImageFormatString {
      get { return this._imageFormatString; }
      set { this._imageFormatString = value; }
    }

    public string ImageSize {
      get { return this._imageSize; }
      set { this._imageSize = value; }
    }
    public string ImageDimension {
      get { return this._imageDimension; }
      set { this._imageDimension = value; }
    }

    public virtual bool Modified {
      get { return this._modified; }
      set { this._modified = value; }
    }
    /// <summary>
    /// Gets or sets the parent entry of this entry
    /// </summary>
    public CrystalGroupItem Parent {
      get { return this._parent; }
      set { this._parent = value; }
    }

    public Image OptThumbnailImage {
      get { return _optThumbnailImage; }
      set { _optThumbnailImage = value; }
    }

    #endregion	instance properties

    public CrystalImageItem() {      
    }

    /// <summary>
    /// Copies location, name, layout, format, tag reference, colour, tooltip and file details, so
    /// the copy equals the original. The images, ThumbLocation, ImageFormatString, Selected,
    /// Focused, Modified and Parent are not copied.
    /// </summary>
    public CrystalImageItem(CrystalImageItem copyImageItem) {
      this.BorderRect = copyImageItem.BorderRect;
      this.CellRect = copyImageItem.CellRect;
      this.ImageLocation = copyImageItem.ImageLocation;
      this.ImageName = copyImageItem.ImageName;
      this.ImageRect = copyImageItem.ImageRect;
      this.TextRect = copyImageItem.TextRect;
      this.ImageFormat = copyImageItem.ImageFormat;
      this.ToolTipText = copyImageItem.ToolTipText;
      this.Tag = copyImageItem.Tag;
      this.BorderColor = copyImageItem.BorderColor;

      this.LastWriteTime = copyImageItem.LastWriteTime;
      this.CreationTime = copyImageItem.CreationTime;
      this.ImageSize = copyImageItem.ImageSize;
      this.ImageDimension = copyImageItem.ImageDimension;
    }

    /// <summary>
    /// Splits at the last backslash. 'C:\pics\a.jpg' has it at index 7, so the name becomes 'a.jpg'
    /// and the location 'C:\pics\', keeping the trailing backslash.
    /// </summary>
    public virtual void SplitImagePath(string fullPath) {
      // this method splits out the image name and location from a full path
      int lastPos = fullPath.LastIndexOf('\\');

      // With no backslash, or one only at the first character, both fields keep their previous
      // values. Forward slashes are not treated as separators.
      if (lastPos > 0) {
        StringBuilder sb = new StringBuilder(fullPath);
        sb.Remove(0, lastPos + 1);

        this._imageName = sb.ToString();

        StringBuilder sb2 = new StringBuilder(fullPath);
        sb2.Remove(lastPos + 1, fullPath.Length - (lastPos + 1));

        this._imageLocation = sb2.ToString();
      }
    }

    #region Object methods

    public override string ToString() {
      return this.ImageName;
    }

    /// <summary>
    /// Compares full paths with ordinal, case-sensitive string equality, so 'A.jpg' and 'a.jpg' in
    /// one folder are different items. A group equals any item with the same path. An item without
    /// a path equals only itself, as its per-instance hash asks.
    /// </summary>
    public override bool Equals(object obj) {
      CrystalImageItem other = obj as CrystalImageItem;
      if (other == null)
        return false;

      if (this.ImageFullPath.Length == 0)
        return ReferenceEquals(other, this);

      return (other.ImageFullPath.Equals(this.ImageFullPath));
    }

    /// <summary>
    /// Items with the same non-empty path get the same hash. An item without a path falls back to a
    /// per-instance hash.
    /// </summary>
    public override int GetHashCode() {
      // two items with the same hash code are equivalent
      if (this.ImageFullPath.Length > 0)
        return this.ImageFullPath.GetHashCode();

      return base.GetHashCode();
    }

    #endregion Object methods
  }

  [ToolboxItem(false)]
  public class CrystalGroupItem : CrystalImageItem {
    private Rectangle _toggleRect;
    private bool _collapsed;

    private List<CrystalImageItem> _crystalImageList = new List<CrystalImageItem>();

    #region instance properties

    public bool Collapsed {
      get { return this._collapsed; }
      set { this._collapsed = value; }
    }

    public List<CrystalImageItem> CrystalImageList {
      get { return this._crystalImageList; }
      // Only items already in the list when it is assigned get their Parent set. Items added later
      // through Add keep whatever Parent they had. Null may be assigned and is then returned by
      // the getter.
      set {
        this._crystalImageList = value;

        if (this._crystalImageList != null) {
          foreach (CrystalImageItem item in this._crystalImageList)
            item.Parent = this;
        }
      }
    }

    public Rectangle ToggleRect {
      get { return this._toggleRect; }
      set { this._toggleRect = value; }
    }

    #endregion	instance properties

    /// <summary>
    /// Starts with the name 'Header', so ImageFullPath stays empty until a location is set. The
    /// picture comes from CrystalTools.GetAssemblyImage for this class's assembly under
    /// CrystalTools.FolderImageName.
    /// </summary>
    public CrystalGroupItem() {
      this.ImageName = "Header";
      this.FullImage = CrystalTools.GetAssemblyImage(Assembly.GetAssembly(typeof(CrystalGroupItem)), CrystalTools.FolderImageName);
    }
  }
}
