/*
 * Feeds synthetic key messages straight into KeyFilter.PreFilterMessage. The navigation keys tried
 * are claimed and reported through theEvent, while A and a message that is not a key-down pass
 * through unreported.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Alletor.Crystal.Tools;
using Xunit;

namespace Quabenor.Tests.Crystal
{
    public class KeyFilterTests
    {
        [Fact]
        public void C16_KeyFilterReportsNavigationKeys()
        {
            var filter = new KeyFilter();
            var keys = new List<Keys>();
            // The arguments are the library's own KeyEventArgs, not the Windows Forms one, hence
            // the fully qualified cast.
            filter.theEvent += (s, e) => keys.Add(((Alletor.Crystal.Tools.KeyEventArgs)e).KeyPressed);
            Application.AddMessageFilter(filter);
            try
            {
                foreach (var k in new[] { Keys.Right, Keys.A, Keys.PageDown, Keys.Home })
                {
                    var m = new Message { Msg = KeyFilter.WM_KEYDOWN, WParam = (System.IntPtr)(int)k };
                    Assert.Equal(k != Keys.A, filter.PreFilterMessage(ref m));
                }
                // A message id other than WM_KEYDOWN must be let through, even for a navigation
                // key.
                var up = new Message { Msg = 0x101, WParam = (System.IntPtr)(int)Keys.Left };
                Assert.False(filter.PreFilterMessage(ref up));
            }
            finally { Application.RemoveMessageFilter(filter); }
            Assert.Equal(new[] { Keys.Right, Keys.PageDown, Keys.Home }, keys.ToArray());
        }
    }
}
