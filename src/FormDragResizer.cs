using System;
using System.Drawing;
using System.Windows.Forms;

namespace Com.Evsator.Forms
{
    /// <summary>
    /// Resizes a borderless form when one of its corners is dragged with the left button.
    /// borderWidth is the width of the edge where dragging happens, and cornerSize the square at
    /// each corner that resizes; the rest of the edge is left to FormDragMover, which is given
    /// the same two values, so the two never claim the same point. The form is kept at least two
    /// corner squares wide and high. enabled switches the helper on. ResizeDirection.All lets
    /// all four corners resize.
    /// The helper reads the cursor's screen position, so a window can pass on the mouse events of
    /// a control that covers its edge.
    /// </summary>
    public class FormDragResizer
    {
        public enum ResizeDirection { All }

        public event Action OnResizeBegin;
        public event Action OnResizeEnd;

        private readonly Form form;
        private readonly int borderWidth;
        private readonly bool enabled;
        private readonly Size cornerSize;

        // The corner being dragged, as (-1 left or 1 right, -1 top or 1 bottom); null when idle.
        private Point? corner;
        private Point startMouse;
        private Rectangle startBounds;

        public FormDragResizer(Form form, ResizeDirection direction, int borderWidth, bool enabled, Size cornerSize)
        {
            this.form = form;
            this.borderWidth = borderWidth;
            this.enabled = enabled;
            this.cornerSize = cornerSize;
            form.MouseDown += this.Form_MouseDown;
            form.MouseMove += this.Form_MouseMove;
            form.MouseUp += (object sender, MouseEventArgs e) => this.EndResize();
        }

        internal static bool InBorder(Size client, Point p, int borderWidth)
        {
            return p.X < borderWidth || p.Y < borderWidth ||
                p.X >= client.Width - borderWidth || p.Y >= client.Height - borderWidth;
        }

        /// <summary>
        /// The corner whose square within the border holds the client point p, or null.
        /// </summary>
        internal static Point? CornerAt(Size client, Point p, int borderWidth, Size cornerSize)
        {
            int x = p.X < cornerSize.Width ? -1 : (p.X >= client.Width - cornerSize.Width ? 1 : 0);
            int y = p.Y < cornerSize.Height ? -1 : (p.Y >= client.Height - cornerSize.Height ? 1 : 0);
            if (x == 0 || y == 0 || !InBorder(client, p, borderWidth))
            {
                return null;
            }
            return new Point(x, y);
        }

        private Point? CornerAtCursor()
        {
            return CornerAt(this.form.ClientSize, this.form.PointToClient(Control.MousePosition), this.borderWidth, this.cornerSize);
        }

        private void Form_MouseDown(object sender, MouseEventArgs e)
        {
            if (!this.enabled || e.Button != MouseButtons.Left)
            {
                return;
            }
            this.corner = CornerAtCursor();
            if (this.corner == null)
            {
                return;
            }
            this.startMouse = Control.MousePosition;
            this.startBounds = this.form.Bounds;
            if (this.OnResizeBegin != null)
            {
                this.OnResizeBegin();
            }
        }

        private void Form_MouseMove(object sender, MouseEventArgs e)
        {
            if (!this.enabled)
            {
                return;
            }
            if (this.corner == null)
            {
                Point? at = CornerAtCursor();
                if (at != null)
                {
                    this.form.Cursor = at.Value.X == at.Value.Y ? Cursors.SizeNWSE : Cursors.SizeNESW;
                }
                return;
            }
            // A drag that began over a child control ends without a MouseUp on the form.
            if ((Control.MouseButtons & MouseButtons.Left) == 0)
            {
                this.EndResize();
                return;
            }
            Point c = this.corner.Value;
            Rectangle b = this.startBounds;
            int width = Math.Max(this.cornerSize.Width * 2, b.Width + c.X * (Control.MousePosition.X - this.startMouse.X));
            int height = Math.Max(this.cornerSize.Height * 2, b.Height + c.Y * (Control.MousePosition.Y - this.startMouse.Y));
            this.form.Bounds = new Rectangle(c.X < 0 ? b.Right - width : b.Left, c.Y < 0 ? b.Bottom - height : b.Top, width, height);
        }

        private void EndResize()
        {
            if (this.corner == null)
            {
                return;
            }
            this.corner = null;
            if (this.OnResizeEnd != null)
            {
                this.OnResizeEnd();
            }
        }
    }
}
