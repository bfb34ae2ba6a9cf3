/*
 * The items of a collector, in display order, and their places on the virtual grid of the View.
 * CalculateVirtualGrid gives each item its cell, border, image and text rectangles (unzoomed
 * units): one row when the view is horizontal, else rows of DisplayCellsHoriz cells; in a vertical
 * view with ShowHeaders a group item takes a header row of its own and hides its items while
 * collapsed. Points and scroll positions passed in are in the view's zoomed units.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Alletor.Crystal.Controls
{
	[ToolboxItem(false)]
	public class CrystalImageGridModel : IEnumerable<CrystalImageItem>
	{
		private List<CrystalImageItem> _items = new List<CrystalImageItem>();
		private CrystalImageGridView _view = null;
		private Size _virtualSize = Size.Empty;

		public CrystalImageGridView View { get { return _view; } set { _view = value; } }
		public Size VirtualSize { get { return _virtualSize; } }
		public int Count { get { return _items.Count; } }
		public CrystalImageItem this[int index] { get { return _items[index]; } }

		public IEnumerator<CrystalImageItem> GetEnumerator() { return _items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return _items.GetEnumerator(); }

		/// <summary>Adds the items; an empty model keeps the caller's list itself, so sorting it later orders the model.</summary>
		public void AddList(List<CrystalImageItem> imageList)
		{
			if (_items.Count == 0)
				_items = imageList;
			else
				_items.AddRange(imageList);
		}

		public void Clear()
		{
			_items = new List<CrystalImageItem>();
			_virtualSize = Size.Empty;
		}

		public void CalculateVirtualGrid()
		{
			CrystalImageGridView view = _view;
			if (view == null)
				return;
			bool horizontal = view.Orientation == Orientation.Horizontal;
			bool headers = view.ShowHeaders && !horizontal;
			int columns = horizontal ? int.MaxValue : Math.Max(1, view.DisplayCellsHoriz);
			int margin = view.GridMargin;
			int textHeight = view.ShowText ? view.TextHeight : 0;
			int rowWidth = (horizontal ? 1 : Math.Max(1, Math.Min(columns, _items.Count))) * view.CellWidth - view.CellMargin;
			int column = 0, y = margin, right = margin, bottom = margin;
			bool collapsed = false;

			for (int i = 0; i < _items.Count; i++)
			{
				CrystalImageItem item = _items[i];
				CrystalGroupItem group = item as CrystalGroupItem;
				if (group != null || collapsed)
				{
					item.CellRect = item.BorderRect = item.ImageRect = item.TextRect = Rectangle.Empty;
					if (group == null)
						continue;
					group.ToggleRect = Rectangle.Empty;
					collapsed = headers && group.Collapsed;
					if (!headers)
						continue;
					if (column > 0)
						y += view.CellHeight;
					column = 0;
					Size toggle = view.HeaderStyle.ExpandedImage != null ? view.HeaderStyle.ExpandedImage.Size : new Size(16, 16);
					Size folder = group.FullImage != null ? group.FullImage.Size : Size.Empty;
					int height = Math.Max(textHeight, Math.Max(toggle.Height, folder.Height));
					group.ToggleRect = new Rectangle(margin, y + (height - toggle.Height) / 2, toggle.Width, toggle.Height);
					group.ImageRect = new Rectangle(group.ToggleRect.Right + 4, y + (height - folder.Height) / 2, folder.Width, folder.Height);
					group.TextRect = new Rectangle(group.ImageRect.Right + 4, y + (height - textHeight) / 2, Math.Max(1, margin + rowWidth - group.ImageRect.Right - 4), textHeight);
					group.CellRect = group.BorderRect = new Rectangle(margin, y, rowWidth, height);
					y += height + view.CellMargin;
				}
				else
				{
					Rectangle cell = new Rectangle(margin + column * view.CellWidth, y, view.CellSize.Width, view.CellSize.Height);
					int textSpace = textHeight > 0 ? textHeight + view.TextMargin : 0;
					item.CellRect = cell;
					item.BorderRect = new Rectangle(cell.X, cell.Y, cell.Width, Math.Max(1, cell.Height - textSpace));
					item.ImageRect = new Rectangle(cell.X + view.BorderWidth, cell.Y + view.BorderWidth,
						Math.Max(1, item.BorderRect.Width - 2 * view.BorderWidth), Math.Max(1, item.BorderRect.Height - 2 * view.BorderWidth));
					item.TextRect = new Rectangle(cell.X, item.BorderRect.Bottom + view.TextMargin, cell.Width, textHeight);
					if (++column >= columns)
					{
						column = 0;
						y += view.CellHeight;
					}
				}
				right = Math.Max(right, item.CellRect.Right);
				bottom = Math.Max(bottom, item.CellRect.Bottom);
			}
			_virtualSize = new Size(right + margin, bottom + margin);
		}

		/// <summary>The part of the virtual grid the view shows at this scroll position, in unzoomed units.</summary>
		private Rectangle GetVisibleRect(Point scrollPosition)
		{
			float zoom = _view != null ? _view.ZoomFactor : 1.0f;
			Size client = _view != null ? _view.ClientSize : _virtualSize;
			return new Rectangle((int)(-scrollPosition.X / zoom), (int)(-scrollPosition.Y / zoom),
				(int)Math.Ceiling(client.Width / zoom), (int)Math.Ceiling(client.Height / zoom));
		}

		/// <summary>The items the view shows at this scroll position (count is the expected number).</summary>
		public List<CrystalImageItem> GetImages(Point scrollPosition, int count)
		{
			Rectangle visible = GetVisibleRect(scrollPosition);
			List<CrystalImageItem> images = new List<CrystalImageItem>(Math.Max(count, 0));
			for (int i = 0; i < _items.Count; i++)
			{
				CrystalImageItem item = _items[i];
				if (!item.CellRect.IsEmpty && visible.IntersectsWith(item.CellRect))
					images.Add(item);
			}
			return images;
		}

		/// <summary>The item at a point of the zoomed virtual grid, or null.</summary>
		public CrystalImageItem GetImage(Point location)
		{
			float zoom = _view != null ? _view.ZoomFactor : 1.0f;
			Point point = new Point((int)(location.X / zoom), (int)(location.Y / zoom));
			for (int i = 0; i < _items.Count; i++)
			{
				if (!_items[i].CellRect.IsEmpty && _items[i].CellRect.Contains(point))
					return _items[i];
			}
			return null;
		}

		public int GetImageIndex(CrystalImageItem imageItem)
		{
			return imageItem == null ? -1 : _items.IndexOf(imageItem);
		}

		/// <summary>True when the item is shown at this scroll position: wholly, or in part when fullyVisible is false.</summary>
		public bool ImageVisible(Point scrollPosition, CrystalImageItem imageItem, bool fullyVisible = true)
		{
			if (imageItem == null || imageItem.CellRect.IsEmpty)
				return false;
			Rectangle visible = GetVisibleRect(scrollPosition);
			return fullyVisible ? visible.Contains(imageItem.CellRect) : visible.IntersectsWith(imageItem.CellRect);
		}

		public void ClearSelectedImageList()
		{
			for (int i = 0; i < _items.Count; i++)
				_items[i].Selected = _items[i].Focused = false;
		}

		/// <summary>Selects the items from startIndex to endIndex, both included.</summary>
		public void SelectImages(int startIndex, int endIndex)
		{
			for (int i = Math.Max(startIndex, 0); i <= endIndex && i < _items.Count; i++)
			{
				if (!(_items[i] is CrystalGroupItem))
					_items[i].Selected = true;
			}
		}

		public void SelectAllImages()
		{
			SelectImages(0, _items.Count - 1);
		}

		public List<CrystalImageItem> GetSelectedImageList()
		{
			return _items.FindAll(item => item.Selected && !(item is CrystalGroupItem));
		}
	}
}
