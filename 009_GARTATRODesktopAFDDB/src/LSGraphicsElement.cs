/*
 * Base wrapper for a native graphics element handle, shared with subclasses through a protected
 * field. Every property calls an interop getter on that handle, or returns a fixed fallback when
 * the handle is zero: Unknown type, 0, or -1.
 */
using System;
using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB
{
  public class LSGraphicsElement
  {
    /// <summary>
    /// Protected so subclasses such as the image element can read it. Zero means no native element
    /// is attached.
    /// </summary>
    protected AFDGfxElementPtr m_pGraphicsElement = (AFDGfxElementPtr)IntPtr.Zero;

    /// <summary>
    /// Leaves the handle zero, so every getter returns its fallback.
    /// </summary>
    public LSGraphicsElement() 
    {
       m_pGraphicsElement = (AFDGfxElementPtr)IntPtr.Zero;
    }
    public LSGraphicsElement(AFDGfxElementPtr gfxElementPtr) 
    {
      // A zero handle is rejected with a general Exception, not an ArgumentNullException.
      if (gfxElementPtr == IntPtr.Zero) { throw new Exception("Invalid graphics element pointer specified."); }
      m_pGraphicsElement = gfxElementPtr;
    }
    public AFDGfxElementPtr anotoPtr             { get { return m_pGraphicsElement; } }
    /// <summary>
    /// Enum.ToObject turns the raw native integer into the enum without range checking, so an
    /// undefined number comes back as that numeric value.
    /// </summary>
    public GraphicsElementType type              { get { return (m_pGraphicsElement != IntPtr.Zero)?(GraphicsElementType)Enum.ToObject(typeof(GraphicsElementType), AFDGraphicsElement.getType(m_pGraphicsElement)):GraphicsElementType.eGraphicsElementType_Unknown; } }
    public float thickness                       { get { return (m_pGraphicsElement != IntPtr.Zero)?AFDGraphicsElement.getThickness(m_pGraphicsElement):0f;    } }
    public UInt16 messageType                    { get { return (m_pGraphicsElement != IntPtr.Zero)?AFDGraphicsElement.getMessageType(m_pGraphicsElement):(UInt16)0;    } }
    /// <summary>
    /// -1 separates "no element" from a real size or area ID of 0.
    /// </summary>
    public int memSize                           { get { return (m_pGraphicsElement != IntPtr.Zero)?AFDGraphicsElement.getMemSize(m_pGraphicsElement):-1;             } }
    public int areaID                            { get { return (m_pGraphicsElement != IntPtr.Zero)?AFDGraphicsElement.getAreaId(m_pGraphicsElement):-1;               } }
    public float X                               { get { return (m_pGraphicsElement != IntPtr.Zero)?AFDGraphicsElement.getX(m_pGraphicsElement):0f;                    } }
    public float Y                               { get { return (m_pGraphicsElement != IntPtr.Zero)?AFDGraphicsElement.getY(m_pGraphicsElement):0f;                    } }
    public float width                           { get { return (m_pGraphicsElement != IntPtr.Zero)?AFDGraphicsElement.getWidth(m_pGraphicsElement):0f;                } }
    public float height                          { get { return (m_pGraphicsElement != IntPtr.Zero)?AFDGraphicsElement.getHeight(m_pGraphicsElement):0f;               } }
  }
}
