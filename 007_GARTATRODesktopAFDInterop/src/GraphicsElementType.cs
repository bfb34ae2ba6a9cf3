using System.Runtime.InteropServices;

namespace GARTATRO.Desktop.AFD.Interop
{
    /// <summary>
    /// Specifies the type of graphics element in a DocCreate DCE graphics tree
    /// </summary>
    public enum GraphicsElementType
    {
        /// <summary>
        /// Root element for graphics data; can contain all other elements
        /// </summary>
        GFX_GRAPHICS = 0,
        /// <summary>
        /// Equivalent to a DCE string. In RIP mode GrafMatch stores text in the DCE not in GFX_TEXT, so usually not seen in RIP mode.
        /// </summary>
        GFX_TEXT = 1,
        /// <summary>
        /// Equivalent to a DCE image box. In RIP mode there will be a GFX_PATTERN containing a ASF job file that refelcts the image. The content of this file (which may come from either the DCE or imageData) will appear in the GFX_IMAGE if the GFX_PATTERN is not being used in an image mask
        /// </summary>
        GFX_IMAGE = 2,
        /// <summary>
        /// This is a generic structure for handling text related to variable data graphics. It can have a child GFX_TEXT, GFX_IMAGE or GFX_BOX
        /// </summary>
        GFX_BOX = 3,
        /// <summary>
        /// This is a variable data graphics object containg the variable data. It contians data specific to this purpose, including PidgetHandle and PidgetFontHandle
        /// </summary>
        GFX_PIDGETBOX = 4,
        /// <summary>
        /// Defines a color using 3 floats
        /// </summary>
        GFX_RGBCOLOR = 5,
        /// <summary>
        /// Defines a color using 4 floats
        /// </summary>
        GFX_CMYKCOLOR = 6,
        /// <summary>
        /// Scales the enclosed GFX_TEXT, GFX_IMAGE or GFX_BOX
        /// </summary>
        GFX_SCALE = 7,
        /// <summary>
        /// Only used in RIP mode. Usually just a drawing area with no text or image. Also has text which is displayed on a mouseover in the WYSIWYG
        /// </summary>
        GFX_DRAWINGAREA = 8,
        /// <summary>
        /// Can have either string or job; string is usually used as an image mask (key or KPFile); Job is used to create a pattern from an image; Also has text which is displayed on a mouseover in the WYSIWYG
        /// </summary>
        GFX_PATTERN = 9,
        /// <summary>
        /// This is a variable data graphics object containg the variable data
        /// </summary>
        GFX_PIDGET = 10,
        /// <summary>
        /// Contains key that when used as a pattern makes elements in the mask transparent
        /// </summary>
        GFX_CLEARPATTERN = 11,
        /// <summary>
        /// Contains a dotcode object used in RIP mode
        /// </summary>
        GFX_DOTCODE = 12,
        /// <summary>
        /// Indicates that this node and its children should be excluded from processing
        /// </summary>
        GFX_NONE = 13,
        /// <summary>
        /// No element (null pointer)
        /// </summary>
        eGraphicsElementType_Unknown = -1
    }
}
