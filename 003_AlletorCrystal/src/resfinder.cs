/*
 * Anchor type in the global namespace for the ToolboxBitmap attributes: with no namespace, the
 * resource name they give ("CrystalToolkit.Resources.x.png") is looked up as written.
 */
internal class resfinder
{
}
