/*
 * Drives a shown TweetListForm with real pointer events from xdotool and checks that dragging its
 * top border moves it, that a drag starting over the list near the right edge moves it too, and
 * that dragging its corners resizes it, with the list's background image redrawn to the new width.
 */
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using static TLBar.Tests.TestSupport;

namespace TLBar.Tests
{
    /// <summary>
    /// Drives the real pointer of the X display with xdotool, as a person would.
    /// </summary>
    public class DragTests
    {
        static void Pointer(string args)
        {
            using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false }))
                xdotool.WaitForExit();
            // Gives the form time to handle the event before the next command or assertion.
            Wait(150);
        }

        static void Drag(Point from, Point to)
        {
            Pointer($"mousemove {from.X} {from.Y}");
            Pointer("mousedown 1");
            // The halfway move gives the form a mouse move while the button is held, before the
            // pointer reaches its end point.
            Pointer($"mousemove {(from.X + to.X) / 2} {(from.Y + to.Y) / 2}");
            Pointer($"mousemove {to.X} {to.Y}");
            Pointer("mouseup 1");
        }

        [Fact]
        public void TheBorderMoves_TheCornersResize_AndTheListRedrawsItsBackground()
        {
            OnUiThread(() =>
            {
                Reset();
                using (TweetListForm list = new TweetListForm())
                {
                    list.Show();
                    list.Bounds = new Rectangle(0, 0, 450, 400);
                    Wait(300);
                    ListView view = Field<ListView>(list, "listView1");

                    Pointer("mousemove 200 2");
                    Assert.Equal(Cursors.SizeAll, list.Cursor);
                    Drag(new Point(200, 2), new Point(300, 52));
                    Assert.Equal(new Rectangle(100, 50, 450, 400), list.Bounds);

                    // The right edge lies over the list, which passes its mouse events on.
                    Drag(new Point(542, 250), new Point(542, 300));
                    // The window was at (100, 50); the 50 pixel drag down moves it without
                    // resizing it.
                    Assert.Equal(new Point(100, 100), list.Location);

                    Pointer("mousemove 547 497");
                    Assert.Equal(Cursors.SizeNWSE, list.Cursor);
                    Drag(new Point(547, 497), new Point(447, 447));
                    Assert.Equal(new Rectangle(100, 100, 350, 350), list.Bounds);
                    Assert.Equal(view.Width, view.BackgroundImage.Width);

                    Drag(new Point(102, 102), new Point(600, 600));
                    // From the top left corner a drag of 498 pixels on each axis would leave 350 -
                    // 498 pixels, so the size stops at 32 x 32 and the bottom right corner stays
                    // at (450, 450): 450 - 32 = 418.
                    Assert.Equal(new Rectangle(418, 418, 32, 32), list.Bounds);
                }
            });
        }
    }
}
