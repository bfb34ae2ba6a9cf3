/*
 * Carries the window message and key data of a keystroke to event handlers.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;

namespace Alletor.Crystal.Controls
{
	public class CrystalKeystrokeEventArgs:EventArgs 
	{
		public Message msg;
		public Keys keyData;
		public CrystalKeystrokeEventArgs(Message message, Keys keys)
		{
			msg = message;
			keyData = keys;
		}
	}

}
