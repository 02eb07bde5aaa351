/*
 * One scrolling text item: its position as doubles, its size taken from its rendered bitmap, the
 * tweet fields it shows, and the strings built for the bar and its tooltip. Width and Height are
 * set only by the Image setter, so they and Right and Bottom stay at zero until a bitmap is
 * assigned and do not track later changes to that bitmap. Being a struct, a copy taken from a list
 * moves independently of the stored element.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TLBar
{
    public struct FloatingText
    {
        public string ID { get; set; }
        Bitmap _image;
        int _width;
        public int Width
        {
            get { return _width; }
        }
        int _height;
        public int Height
        {
            get { return _height; }
        }
        public double Left { get; set; }
        public double Top { get; set; }
        /// <summary>
        /// Left plus the cached width; with Left 12.5 and a 300-pixel image, Right is 312.5.
        /// </summary>
        public double Right
        {
            get { return Left + this.Width; }
        }
        public double Bottom
        {
            get { return Top + this.Height; }
        }
        public string Text { get; set; }
        public string ProfileImageUrl { get; set; }
        public string ProfileImageUrlSmall { get; set; }
        public string ProfileName { get; set; }
        public string UserName { get; set; }
        public string Via { get; set; }
        public DateTime CreatedAt { get; set; }
        public bool IsRepeat { get; set; }
        public Bitmap Image
        {
            get { return _image; }
            set
            {
                // The size is read from value right away, so assigning null throws
                // NullReferenceException.
                _image = value;
                _width = _image.Width;
                _height = _image.Height;
            }
        }

        /// <summary>
        /// Builds the single line shown on the bar: an optional name prefix in full-width brackets,
        /// the text, an optional " via " part, then all line breaks flattened to spaces.
        /// </summary>
        public string GetMsg(MainForm.eNameViewMode nameViewMode, bool viaViewMode)
        {
            string msg = "";
            if (nameViewMode != MainForm.eNameViewMode.NoneDisplay)
            {
                msg += "［";
                switch (nameViewMode)
                {
                    case MainForm.eNameViewMode.ProfileName:
                        msg += this.ProfileName;
                        break;
                    case MainForm.eNameViewMode.UserName:
                        msg += this.UserName;
                        break;
                    // With ProfileName "A", UserName "b", Text "hi\nthere", via on and Via "web",
                    // the result is "［A／b］hi there via web".
                    case MainForm.eNameViewMode.ProfileAndUserName:
                        msg += this.ProfileName + "／" + this.UserName;
                        break;
                    case MainForm.eNameViewMode.UserAndProfileName:
                        msg += this.UserName + "／" + this.ProfileName;
                        break;
                    // A mode not listed here still adds the brackets, giving an empty "［］".
                    default:
                        break;
                }
                msg += "］";
            }
            msg += this.Text;
            if (viaViewMode) msg += " via " + this.Via;
            // The full newline sequence is replaced first so a Windows CRLF becomes one space; the
            // next two lines then catch lone \r and \n.
            msg = msg.Replace(Environment.NewLine, " ");//改行
            msg = msg.Replace("\r", " ");
            msg = msg.Replace("\n", " ");
            return msg;
        }

        /// <summary>
        /// ToolTipに表示する内容を返す。
        /// </summary>
        /// <param name="nameViewMode"></param>
        /// <returns></returns>
        public string GetToolTipTitle(MainForm.eNameViewMode nameViewMode)
        {
            string msg = "";
            if (nameViewMode != MainForm.eNameViewMode.NoneDisplay)
            {
                msg += "［";
                switch (nameViewMode)
                {
                    case MainForm.eNameViewMode.ProfileName:
                        msg += this.ProfileName;
                        break;
                    case MainForm.eNameViewMode.UserName:
                        msg += this.UserName;
                        break;
                    case MainForm.eNameViewMode.ProfileAndUserName:
                        msg += this.ProfileName + "／" + this.UserName;
                        break;
                    case MainForm.eNameViewMode.UserAndProfileName:
                        msg += this.UserName + "／" + this.ProfileName;
                        break;
                    default:
                        break;
                }
                msg += "］";
            }
            return msg;
        }

        /// <summary>
        /// The result has three lines: the text, a "--" line, then the timestamp and via; CreatedAt
        /// is formatted as stored, with no time zone conversion.
        /// </summary>
        public string GetToolTipText()
        {
            // The line breaks in Text are kept here. "HH" is the 24-hour hour, so 13:05 shows as
            // 13:05. "/" becomes the current culture's date separator. The result ends with a
            // newline.
            string tooltiptext = this.Text + Environment.NewLine +
                        "--" + Environment.NewLine + this.CreatedAt.ToString("yyyy/MM/dd HH:mm:ss")
                        + " via " + this.Via + Environment.NewLine;
            return tooltiptext;
        }
    }
}
