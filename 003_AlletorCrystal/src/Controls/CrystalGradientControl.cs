/*
 * Each of the three appearance setters stores its value and then calls RedrawControl, which
 * invalidates the control. The next OnPaintBackground therefore builds a fresh brush from the
 * current colours and angle.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Alletor.Crystal.Controls
{
	/// <summary>
	/// A scrollable control whose background is a linear gradient from Color1 to Color2 at
	/// ColorAngle degrees, painted under whatever the subclass draws.
	/// </summary>
	[DesignerCategory("code")]
	[ToolboxItem(false)]
	public class CrystalGradientControl : ScrollableControl
	{
		private Color _color1 = SystemColors.Window;
		private Color _color2 = SystemColors.Control;
		private float _colorAngle = 90.0f;

		[Category("Appearance")]
		public Color Color1
		{
			get { return _color1; }
			set { _color1 = value; RedrawControl(); }
		}

		[Category("Appearance")]
		public Color Color2
		{
			get { return _color2; }
			set { _color2 = value; RedrawControl(); }
		}

		[Category("Appearance")]
		public float ColorAngle
		{
			get { return _colorAngle; }
			set { _colorAngle = value; RedrawControl(); }
		}

		public virtual void RedrawControl()
		{
			Invalidate();
		}

		public virtual void PaintGradientBackground(Graphics gfx)
		{
			Rectangle rect = ClientRectangle;
			// An empty client area is skipped, because a gradient brush cannot be built over a
			// zero-width or zero-height rectangle.
			if (rect.Width <= 0 || rect.Height <= 0)
				return;
			// Clears any transform left on the Graphics, so the gradient fills client pixels
			// rather than scaled or scrolled ones.
			gfx.ResetTransform();
			using (LinearGradientBrush brush = new LinearGradientBrush(rect, _color1, _color2, _colorAngle))
				gfx.FillRectangle(brush, rect);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			PaintGradientBackground(e.Graphics);
		}
	}
}
