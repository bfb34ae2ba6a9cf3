/*
 * Sort keys; when sorting, each member's name is used as an item property name.
 */
namespace Alletor.Crystal.Controls
{
	public enum CrystalSortType
	{
		ImageName
	}
}
