/*
 * Four border styles by shape: frame, rounded, split and rounded filled.
 */
namespace Alletor.Crystal.Controls
{
	public enum CrystalBorderState
	{
		CrystalFrameRectBorder,
		CrystalRoundedRectBorder,
		CrystalSplitRectBorder,
		CrystalRoundedRectFilledBorder
	}
}
