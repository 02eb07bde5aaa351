using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Net;

namespace TLBar
{
    /// <summary>
    /// Profile images shared by the windows, and the images of the scrolling texts.
    /// </summary>
    static class CommonGraphics
    {
        /// <summary>
        /// Loads the image at url once into CommonData.UserProfileImages, keyed by the url. An
        /// empty url or a failed load leaves no entry, and the callers go on without the icon.
        /// </summary>
        public static void readProfileImage(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            Hashtable images = CommonData.Instance.UserProfileImages;
            lock (images)
            {
                if (images.ContainsKey(url))
                {
                    return;
                }
            }
            try
            {
                using (WebClient client = new WebClient())
                using (MemoryStream stream = new MemoryStream(client.DownloadData(url)))
                using (Image image = Image.FromStream(stream))
                {
                    // Copied, because an image read from a stream needs that stream for its whole
                    // life.
                    Bitmap bitmap = new Bitmap(image);
                    lock (images)
                    {
                        images[url] = bitmap;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The cached image for url, or null.
        /// </summary>
        public static Image getUserProfileImage(string url)
        {
            if (url == null)
            {
                return null;
            }
            Hashtable images = CommonData.Instance.UserProfileImages;
            lock (images)
            {
                return images[url] as Image;
            }
        }

        /// <summary>
        /// The image drawn at size x size, its corners rounded where rounded is true.
        /// </summary>
        public static Bitmap drawProfileImage(MainForm.eIconViewMode iconViewMode, int size, Image image, bool rounded)
        {
            Bitmap scaled = new Bitmap(size, size, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(scaled))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                // A cached image is shared by the scroll thread and the windows; GDI+ does not
                // let two threads draw one image at once.
                lock (image)
                {
                    g.DrawImage(image, 0, 0, size, size);
                }
            }
            if (rounded == false)
            {
                return scaled;
            }
            Bitmap target = new Bitmap(size, size, PixelFormat.Format32bppArgb);
            EvsatorGraphics.DrawRoundedImage(target, scaled, size / 8);
            scaled.Dispose();
            return target;
        }

        /// <summary>
        /// The image of one scrolling text on a transparent ground: the icon first (None: no icon;
        /// Mini, Normal and Bigger: Twitter's icon sizes 24, 48 and 73 pixels; Auto: as high as
        /// the text line), for a retweet the retweeter's smallImage over its bottom right corner,
        /// then msg in textColor edged with borderColor. A null image leaves the icon's place
        /// empty.
        /// </summary>
        public static Bitmap drawFloatingTextImage(MainForm.eIconViewMode iconViewMode, Image image, Image smallImage, string msg, Font font, Color textColor, Color borderColor)
        {
            int lineHeight = (int)Math.Ceiling(font.GetHeight());
            int iconSize;
            switch (iconViewMode)
            {
                case MainForm.eIconViewMode.None:
                    iconSize = 0;
                    break;
                case MainForm.eIconViewMode.Mini:
                    iconSize = 24;
                    break;
                case MainForm.eIconViewMode.Normal:
                    iconSize = 48;
                    break;
                case MainForm.eIconViewMode.Bigger:
                    iconSize = 73;
                    break;
                default:
                    iconSize = lineHeight;
                    break;
            }
            int edge = 2;
            int textLeft = iconSize > 0 ? iconSize + 4 : 0;

            using (GraphicsPath path = new GraphicsPath())
            {
                // The text as an outline, so that it can be edged; the em size is in pixels at the
                // 96 dpi of a new bitmap.
                path.AddString(msg, font.FontFamily, (int)font.Style, font.SizeInPoints * 96f / 72f, new Point(0, 0), StringFormat.GenericTypographic);
                RectangleF bounds = path.GetBounds();
                int textWidth = msg.Length == 0 ? 0 : (int)Math.Ceiling(bounds.Right) + edge * 2;
                int width = Math.Max(1, textLeft + textWidth);
                int height = Math.Max(iconSize, lineHeight + edge * 2);

                Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                    int iconTop = (height - iconSize) / 2;
                    if (iconSize > 0 && image != null)
                    {
                        using (Bitmap icon = drawProfileImage(iconViewMode, iconSize, image, true))
                        {
                            g.DrawImage(icon, 0, iconTop);
                        }
                        if (smallImage != null)
                        {
                            int smallSize = iconSize / 2;
                            using (Bitmap icon = drawProfileImage(iconViewMode, smallSize, smallImage, true))
                            {
                                g.DrawImage(icon, iconSize - smallSize, iconTop + iconSize - smallSize);
                            }
                        }
                    }
                    g.TranslateTransform(textLeft + edge, (height - lineHeight) / 2);
                    using (Pen pen = new Pen(borderColor, edge * 2))
                    using (Brush brush = new SolidBrush(textColor))
                    {
                        pen.LineJoin = LineJoin.Round;
                        g.DrawPath(pen, path);
                        g.FillPath(brush, path);
                    }
                }
                return bitmap;
            }
        }
    }
}
