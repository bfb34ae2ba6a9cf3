/*
 * Turns Windows key-down messages for Left, Right, Page Up, Page Down, Home and End into one
 * KeyFilter event that carries the key in a KeyEventArgs. It sees messages only once it is
 * registered as an application message filter.
 */
using System;
using System.Windows.Forms;

namespace Alletor.Crystal.Tools {
  public class KeyEventArgs : EventArgs {
    private Keys theKey;

    public Keys KeyPressed {
      get { return theKey; }
      set { theKey = value; }
    }

    public KeyEventArgs() { }

    public KeyEventArgs(Keys keyValue) {
      theKey = keyValue;
    }
  }

  public class KeyFilter : IMessageFilter {
    public static int WM_KEYDOWN = 0x100;

    public event EventHandler theEvent;

    /// <summary>
    /// Returning true keeps a handled key from reaching the focused control. Keys.Next and
    /// Keys.Prior share the values of PageDown and PageUp, so the reported key is the pressed one.
    /// </summary>
    public bool PreFilterMessage(ref Message m) {
      if (m.Msg == WM_KEYDOWN) {
        int wParam = m.WParam.ToInt32();
        Keys key;

        switch (wParam) {
          case (int)Keys.Left:   key = Keys.Left; break;
          case (int)Keys.Right:  key = Keys.Right; break;
          case (int)Keys.PageDown:    key = Keys.Next; break;
          case (int)Keys.PageUp: key = Keys.Prior; break;
          case (int)Keys.Home:     key = Keys.Home; break;
          case (int)Keys.End:      key = Keys.End; break;
          default:           return false;
        }
        theEvent(this, new KeyEventArgs(key));
        return true;
      }
      return false;
    }
  }

}
