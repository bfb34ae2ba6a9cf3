/*
 * Wraps a drawing-area graphics element and exposes its position and size, reading them from the
 * native element on every access. Each getter returns 0 instead of calling the interop when the
 * element pointer inherited from the base class is zero. A wrapper around an empty pointer
 * therefore reports an empty rectangle at the origin.
 */
using System;

using GARTATRO.Desktop.AFD.Interop;

namespace GARTATRO.Desktop.AFDDB.GraphicsElements
{
    public class LSGraphicsElementDrawingArea : LSGraphicsElement
    {
        public LSGraphicsElementDrawingArea(AFDGfxElementPtr gfxElementPtr)
            : base(gfxElementPtr)
        {

        }//constructor
        #region Properties
        /// <summary>
        /// Values are not cached; each read goes back to the native element.
        /// </summary>
        public float X
        {
            get
            {
                if (m_pGraphicsElement != IntPtr.Zero)
                {
                    return AFDGraphicsElement.getX(m_pGraphicsElement);
                }

                return 0F;
            }
        }
        public float Y
        {
            get
            {
                if (m_pGraphicsElement != IntPtr.Zero)
                {
                    return AFDGraphicsElement.getY(m_pGraphicsElement);
                }
                return 0F;
            }
        }
        public float width
        {
            get
            {
                if (m_pGraphicsElement != IntPtr.Zero)
                {
                    return AFDGraphicsElement.getWidth(m_pGraphicsElement);
                }
                return 0F;
            }
        }
        public float height
        {
            get
            {
                if (m_pGraphicsElement != IntPtr.Zero)
                {
                    return AFDGraphicsElement.getHeight(m_pGraphicsElement);
                }

                return 0F;
            }
        }//end properties
        #endregion

    }//class LSGraphicsElementDrawingArea
}//namespace GARTATRO.Desktop.AFDDB.GraphicsElements
