namespace Alletor.Crystal.Controls
{
	public enum SizeMode
	{
		RatioStretch,
		Scrollable,
		CDisplay
	}
}
