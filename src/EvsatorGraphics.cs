/*
 * Draws an image onto a target bitmap with its corners rounded off. A closed path of four corner
 * arcs joined by straight edges is built over the whole target, set as the clip region, and the
 * image is drawn inside it so pixels outside the rounded outline stay as they were.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace TLBar
{
    class EvsatorGraphics
    {

        /// <summary> 
        /// 角丸でイメージ描画する
        /// </summary> 
        /// <param name="target">描画先のイメージ</param> 
        /// <param name="image">パネルの背景イメージ</param> 
        /// <param name="radius">楕円の半径となる値</param> 
        public static void DrawRoundedImage
            (Image target, Image image, int radius)
        {
            using (Graphics g = Graphics.FromImage(target))
            {
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;

                //描画パスの作成
                GraphicsPath path = new GraphicsPath();
                // The outline covers the full target; radius sets how far each corner is cut in.
                Rectangle r = new Rectangle(0, 0, target.Width, target.Height);

                //楕円の描画オブジェクト(画面 外に描画して一部を 描画することで、角丸を描画)
                path.StartFigure();
                // Each corner arc sits in a square of side radius*2 at that corner. Angles run
                // clockwise from the positive x axis: 180 to 270 is top-left, 270 to 360
                // top-right, 0 to 90 bottom-right, 90 to 180 bottom-left. For a 100x40 target with
                // radius 10, the top-left arc uses the box (0,0,20,20) and ends at (10,0), where
                // the top edge runs to (90,0).
                path.AddArc(r.Left, r.Top, radius * 2, radius * 2, 180, 90);
                path.AddLine(r.Left + radius, r.Top, r.Right - radius, r.Top);

                path.AddArc(r.Right - radius * 2, r.Top, radius * 2, radius * 2, 270, 90);
                path.AddLine(r.Right, r.Top + radius, r.Right, r.Bottom - radius);

                path.AddArc(r.Right - radius * 2, r.Bottom - radius * 2, radius * 2, radius * 2, 0, 90);
                path.AddLine(r.Right - radius, r.Bottom, r.Left + radius, r.Bottom);

                path.AddArc(r.Left, r.Bottom - radius * 2, radius * 2, radius * 2, 90, 90);
                path.AddLine(r.Left, r.Bottom - radius, r.Left, r.Top + radius);

                path.CloseFigure();
                g.SetClip(path);
                // The image is drawn at its own size from the origin, not scaled to the target;
                // anything past the target or outside the rounded clip is not drawn.
                g.DrawImage(image, 0, 0, image.Width, image.Height);

                path.Dispose();
                g.Dispose();
            }
        }
        //参考　http://technet.microsoft.com/ja-jp/library/system.drawing.drawing2d.graphicspath.aspx  
    }
}
