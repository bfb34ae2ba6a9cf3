namespace Alletor.Crystal.Controls
{
	public enum SlideType
	{
		LeftSlide,
		RightSlide,
		TopSlide,
		BottomSlide
	}
}
