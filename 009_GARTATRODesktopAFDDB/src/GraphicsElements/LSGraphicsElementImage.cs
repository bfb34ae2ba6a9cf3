/*
 * Exposes an image graphics element's page, file name, position and size by reading them from its
 * native element handle through the interop getters. Each getter returns a fallback when the
 * handle is zero. desktopImageFilename also maps the stored name onto a PNG path under a fixed
 * local folder.
 */
using System;
using System.Text;
using System.IO;
using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB.GraphicsElements
{
  public class LSGraphicsElementImage : LSGraphicsElement
  {
    /// <summary>
    /// Relative folder that desktopImageFilename places every mapped image name under.
    /// </summary>
    public const string USER_IMAGE_LOCATION = "userdata/lsac_data";

    public LSGraphicsElementImage(AFDGfxElementPtr gfxElementPtr) : base(gfxElementPtr) {}
    /// <summary>
    /// Returns -1 instead of a page number when no native element is attached.
    /// </summary>
    public int    imagePage                       { get { return (m_pGraphicsElement != IntPtr.Zero)?AFDGraphicsElement.getImagePage(m_pGraphicsElement):-1;                } }
    public string imageFilename                   
    { 
      get 
      { 
        if (m_pGraphicsElement != IntPtr.Zero)
        {
          // The native getter fills this buffer and is given its 255-character capacity as the
          // limit.
          StringBuilder fn = new StringBuilder(255);
          AFDGraphicsElement.getImageFilename(m_pGraphicsElement, fn, fn.Capacity);
          return fn.ToString();
        }
        return "";
      } 
    }
    public string desktopImageFilename                   
    { 
      get 
      { 
        if (m_pGraphicsElement != IntPtr.Zero)
        {
          StringBuilder fn = new StringBuilder(255);
          AFDGraphicsElement.getImageFilename(m_pGraphicsElement, fn, fn.Capacity);
          if (fn.Length > 0)
          {
            String returnFN = fn.ToString();
            // Only the bare file name is kept, so any folder in the stored name is dropped; for
            // example "images/logo.bmp" becomes "logo" under USER_IMAGE_LOCATION, joined with the
            // platform separator, and then gets a ".png" extension.
            returnFN = Path.Combine(USER_IMAGE_LOCATION, Path.GetFileNameWithoutExtension(returnFN));
            returnFN = Path.ChangeExtension(returnFN, "png");
            return returnFN;
          }
          // An empty stored name is returned as empty rather than mapped to a bare folder path.
          return fn.ToString();
        }
        return "";
      } 
    }
    /// <summary>
    /// These four repeat the base class's logic under the same names, so calls made through an
    /// LSGraphicsElement reference reach the base versions, which read the same native values.
    /// </summary>
    public float width                            { get { return (m_pGraphicsElement != IntPtr.Zero)?AFDGraphicsElement.getWidth(m_pGraphicsElement):0f;                   } }
    public float height                           { get { return (m_pGraphicsElement != IntPtr.Zero)?AFDGraphicsElement.getHeight(m_pGraphicsElement):0f;                  } }
    public float Y                                { get { return (m_pGraphicsElement != IntPtr.Zero)?AFDGraphicsElement.getY(m_pGraphicsElement):0f;                       } }
    public float X                                { get { return (m_pGraphicsElement != IntPtr.Zero)?AFDGraphicsElement.getX(m_pGraphicsElement):0f;                       } }
  }
}
