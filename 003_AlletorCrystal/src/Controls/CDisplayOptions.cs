namespace Alletor.Crystal.Controls
{
	/// <summary>Options of the comic (CDisplay) mode; FitWidth shrinks wide pages to the control's width.</summary>
	public class CDisplayOptions
	{
		public bool FitWidth { get; set; } = true;
	}
}
