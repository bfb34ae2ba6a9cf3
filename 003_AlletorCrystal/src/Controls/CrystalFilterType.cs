/*
 * An enum of filter kinds whose only member is None.
 */
namespace Alletor.Crystal.Controls
{
	public enum CrystalFilterType
	{
		None
	}
}
