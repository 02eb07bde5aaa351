using System.Drawing;
using System.Windows.Forms;

namespace Com.Evsator.Forms
{
    /// <summary>
    /// Moves a borderless form when its edge, borderWidth pixels wide, is dragged with the left
    /// button. The corner squares of cornerSize are left to FormDragResizer, which is given the
    /// same two values. enabled switches the helper on. Like the resizer it reads the cursor's
    /// screen position, so a window can pass on the mouse events of a control over its edge.
    /// </summary>
    public class FormDragMover
    {
        private readonly Form form;
        private readonly int borderWidth;
        private readonly bool enabled;
        private readonly Size cornerSize;

        private bool moving;
        private Point startMouse;
        private Point startLocation;

        public FormDragMover(Form form, int borderWidth, bool enabled, Size cornerSize)
        {
            this.form = form;
            this.borderWidth = borderWidth;
            this.enabled = enabled;
            this.cornerSize = cornerSize;
            form.MouseDown += this.Form_MouseDown;
            form.MouseMove += this.Form_MouseMove;
            form.MouseUp += (object sender, MouseEventArgs e) => this.moving = false;
        }

        private bool InMoveArea(Point p)
        {
            return FormDragResizer.InBorder(this.form.ClientSize, p, this.borderWidth) &&
                FormDragResizer.CornerAt(this.form.ClientSize, p, this.borderWidth, this.cornerSize) == null;
        }

        private void Form_MouseDown(object sender, MouseEventArgs e)
        {
            if (!this.enabled || e.Button != MouseButtons.Left)
            {
                return;
            }
            this.moving = InMoveArea(this.form.PointToClient(Control.MousePosition));
            this.startMouse = Control.MousePosition;
            this.startLocation = this.form.Location;
        }

        private void Form_MouseMove(object sender, MouseEventArgs e)
        {
            if (!this.enabled)
            {
                return;
            }
            if (!this.moving)
            {
                Point p = this.form.PointToClient(Control.MousePosition);
                if (InMoveArea(p))
                {
                    this.form.Cursor = Cursors.SizeAll;
                }
                else if (!FormDragResizer.InBorder(this.form.ClientSize, p, this.borderWidth))
                {
                    this.form.Cursor = Cursors.Default;
                }
                return;
            }
            // A drag that began over a child control ends without a MouseUp on the form.
            if ((Control.MouseButtons & MouseButtons.Left) == 0)
            {
                this.moving = false;
                return;
            }
            this.form.Location = new Point(this.startLocation.X + Control.MousePosition.X - this.startMouse.X,
                this.startLocation.Y + Control.MousePosition.Y - this.startMouse.Y);
        }
    }
}
