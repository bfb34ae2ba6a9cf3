using System.Drawing;
using System.Reflection;
using Alletor.Crystal.Tools;

namespace Alletor.Crystal.Controls
{
	/// <summary>The toggle images drawn on group headers, by default from this assembly's resources.</summary>
	public class CrystalHeaderStyle
	{
		public Image CollapsedImage { get; set; } = CrystalTools.GetAssemblyImage(Assembly.GetAssembly(typeof(CrystalHeaderStyle)), "collapsed.png");
		public Image ExpandedImage { get; set; } = CrystalTools.GetAssemblyImage(Assembly.GetAssembly(typeof(CrystalHeaderStyle)), "expanded.png");
	}
}
