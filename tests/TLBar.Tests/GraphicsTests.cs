/*
 * Checks the drawing helpers of CommonGraphics and the frame pacing of FPSTimer: the widths and
 * pixels of floating text images in each icon mode, the rounding of profile images, the caching of
 * loaded profile images and the skipping of a frame that comes late.
 */
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using Com.Evsator;
using TLBar.Twitter;
using Xunit;
using static TLBar.Tests.TestSupport;

namespace TLBar.Tests
{
    public class GraphicsTests
    {
        static readonly Font font = new Font("MS UI Gothic", 20.25f, FontStyle.Bold);

        /// <summary>
        /// Uses one font and one pair of colours, so the images of different modes differ only by
        /// their icon.
        /// </summary>
        static Bitmap Draw(MainForm.eIconViewMode mode, Image image, Image small = null, string msg = "［名前］本文")
        {
            return CommonGraphics.drawFloatingTextImage(mode, image, small, msg, font, Color.White, Color.Blue);
        }

        [Fact]
        public void FloatingText_HasTheIconOfItsModeBeforeTheEdgedText()
        {
            OnUiThread(() =>
            {
                Bitmap icon = new Bitmap(48, 48);
                using (Graphics g = Graphics.FromImage(icon))
                    g.Clear(Color.Red);

                Bitmap none = Draw(MainForm.eIconViewMode.None, icon);
                Bitmap mini = Draw(MainForm.eIconViewMode.Mini, icon);
                Bitmap bigger = Draw(MainForm.eIconViewMode.Bigger, icon);
                Bitmap auto = Draw(MainForm.eIconViewMode.Auto, icon);
                Assert.Equal(73, bigger.Height);
                // Each icon mode widens the image over None by its icon width plus 4: 24 for Mini,
                // 73 for Bigger, and for Auto the font's line height rounded up.
                Assert.Equal(none.Width + 24 + 4, mini.Width);
                Assert.Equal(none.Width + 73 + 4, bigger.Width);
                Assert.Equal(none.Width + (int)System.Math.Ceiling(font.GetHeight()) + 4, auto.Width);
                // (36, 36) lies inside the icon that Bigger mode draws at the left, so it is red.
                Assert.Equal(Color.Red.ToArgb(), bigger.GetPixel(36, 36).ToArgb());
                Assert.Equal(0, none.GetPixel(0, 0).A);

                // A retweet puts the retweeter's icon over the bottom right corner of the icon.
                Bitmap blue = new Bitmap(48, 48);
                using (Graphics g = Graphics.FromImage(blue))
                    g.Clear(Color.Blue);
                Bitmap retweet = Draw(MainForm.eIconViewMode.Bigger, icon, blue);
                // (60, 60) lies in the small icon near the bottom right of the 73 pixel square,
                // and (20, 20) only in the main icon.
                Assert.Equal(Color.Blue.ToArgb(), retweet.GetPixel(60, 60).ToArgb());
                Assert.Equal(Color.Red.ToArgb(), retweet.GetPixel(20, 20).ToArgb());

                // Without a loaded icon its place stays empty, and even an empty text gives an image.
                Assert.Equal(0, Draw(MainForm.eIconViewMode.Bigger, null).GetPixel(36, 36).A);
                Assert.NotNull(Draw(MainForm.eIconViewMode.None, null, null, ""));
            });
        }

        [Fact]
        public void ProfileImage_IsRoundedAtTheCorners()
        {
            OnUiThread(() =>
            {
                Bitmap icon = new Bitmap(73, 73);
                using (Graphics g = Graphics.FromImage(icon))
                    g.Clear(Color.Green);

                Bitmap rounded = CommonGraphics.drawProfileImage(MainForm.eIconViewMode.Bigger, 48, icon, true);
                Assert.Equal(new Size(48, 48), rounded.Size);
                // A 73 x 73 picture drawn at 48 comes out 48 x 48; with rounding its corner pixel
                // is transparent, and without it the corner stays mostly opaque.
                Assert.Equal(0, rounded.GetPixel(0, 0).A);
                Assert.Equal(Color.Green.ToArgb(), rounded.GetPixel(24, 24).ToArgb());
                Assert.True(CommonGraphics.drawProfileImage(MainForm.eIconViewMode.Bigger, 48, icon, false).GetPixel(0, 0).A > 128);
            });
        }

        [Fact]
        public void ProfileImages_AreLoadedOnce_AndAFailedLoadLeavesNoEntry()
        {
            OnUiThread(() =>
            {
                Reset();
                var user = new TwitterApi().GetAuthUserStatus();
                // Removes any cached entry so that the first read below loads the image from the
                // server.
                CommonData.Instance.UserProfileImages.Remove(user.ProfileImageUrl);

                CommonGraphics.readProfileImage(user.ProfileImageUrl);
                Image image = CommonGraphics.getUserProfileImage(user.ProfileImageUrl);
                Assert.Equal(new Size(48, 48), image.Size);
                CommonGraphics.readProfileImage(user.ProfileImageUrl);
                // A second read of a cached URL keeps the same Image instance instead of loading
                // it again.
                Assert.Same(image, CommonGraphics.getUserProfileImage(user.ProfileImageUrl));

                string missing = user.ProfileImageUrl.Replace("1001", "9999");
                CommonGraphics.readProfileImage(missing);
                CommonGraphics.readProfileImage("");
                // Neither a URL whose load fails nor an empty one leaves a key behind, and looking
                // either up, or null, gives null.
                Assert.False(CommonData.Instance.UserProfileImages.ContainsKey(missing));
                Assert.Null(CommonGraphics.getUserProfileImage(missing));
                Assert.Null(CommonGraphics.getUserProfileImage(null));
            });
        }

        [Fact]
        public void FPSTimer_PacesTheFrames_AndSkipsDrawingALateFrame()
        {
            OnUiThread(() =>
            {
                FPSTimer timer = new FPSTimer(50);
                Stopwatch watch = Stopwatch.StartNew();
                for (int i = 0; i < 10; i++)
                {
                    timer.WaitNextFrame();
                    Assert.True(timer.IsDraw());
                }
                // At 50 frames a second each wait lasts about 20 ms, so ten frames take about 200
                // ms; the range allows for a slow machine.
                Assert.InRange(watch.ElapsedMilliseconds, 180, 400);

                Thread.Sleep(100);
                timer.WaitNextFrame();
                // Sleeping 100 ms leaves the timer about five frames behind, so the next frame is
                // reported as one not to draw.
                Assert.False(timer.IsDraw());
            });
        }
    }
}
