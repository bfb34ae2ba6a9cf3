/*
 * Draws its own text with TextRenderer and resizes itself to fit whenever the text or font
 * changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace Alletor.Crystal.Controls
{
	[DesignerCategory("code")]
	[System.ComponentModel.ToolboxItem( false )]
	[System.Drawing.ToolboxBitmap(typeof(Label))]
	public class CrystalLabel : CrystalGradientControl
	{
		#region Constructors
		/// <summary>
		/// Starts at 70 by 13 and turns on double-buffered user painting, so OnPaint does all
		/// drawing and a resize repaints fully.
		/// </summary>
		public CrystalLabel() 
		{ 
			// Force the default size...
			Size = new Size( 70, 13 );

			// Set style to do our own drawing
			SetStyle( ControlStyles.UserPaint|
				ControlStyles.ResizeRedraw|
				ControlStyles.AllPaintingInWmPaint|
				ControlStyles.DoubleBuffer, true );
		}
		#endregion

		#region Protected Methods
		protected virtual void SetDefaultSize()
		{
			// default size was obtained by simply dragging the label to an aoribitrary size onto the form
			Size = new Size( 70, 13 );
		}

		override protected void OnTextChanged(EventArgs e)
		{
            // The measured text size replaces any size set before, so the control always fits its
            // text.
            Size = TextRenderer.MeasureText(Text, Font);
			RedrawControl();
			base.OnTextChanged(e);
		}

		override protected void OnFontChanged(EventArgs e)
		{
            Size = TextRenderer.MeasureText(Text, Font);
			RedrawControl();
			base.OnFontChanged(e);
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			Rectangle selection = new Rectangle(0,0,Width,Height);

			// A transparent back color draws only the glyphs, with no background fill.
			TextRenderer.DrawText( pe.Graphics, Text, Font, selection, ForeColor, Color.Transparent );
			
			// Do the default Paint Event
			base.OnPaint (pe);
		}
		#endregion
	}
}
