namespace Alletor.Crystal.Controls
{
	public enum SlideShowEffect
	{
		Fade,
		Slide,
		Iris,
		Spin,
		// changes the effect with every picture, Fade to Spin in the order above
		Cycle
	}
}
