/*
 * Event data carrying the eleven appearance options, field for field the same as VisualSetting,
 * from an appearance dialog to its handler, plus the delegate type for that event. The constructor
 * copies each argument into a private field, and each property reads or replaces that field with
 * no checks. The colours and enums are value types and are copied, but TextFont stays a reference
 * to the same Font object the sender passed in.
 */
using System;

namespace TLBar
{
    public class VisualDialogApplyEventArgs : System.EventArgs
    {
        System.Drawing.Font _textFont;
        System.Drawing.Color _textColor;
        System.Drawing.Color _borderColor;
        System.Drawing.Color _backColor1;
        System.Drawing.Color _backColor2;
        int _opacity;
        bool _gradation;
        bool _notYetReadVisible;
        MainForm.eIconViewMode _iconViewMode;
        MainForm.eNameViewMode _nameViewMode;
        bool _viaViewMode;

        /// <summary>
        /// Several neighbouring parameters share a type (four Colors, three bools in a row before
        /// the enums), so swapping two of them, such as backColor1 and backColor2 or gradation and
        /// notYetReadVisible, still compiles and silently changes the meaning.
        /// </summary>
        public VisualDialogApplyEventArgs(System.Drawing.Font textFont,
            System.Drawing.Color textColor, System.Drawing.Color borderColor,
            System.Drawing.Color backColor1, System.Drawing.Color backColor2,
            int opacity, bool gradation, bool notYetReadVisible,
            MainForm.eIconViewMode iconViewMode, MainForm.eNameViewMode nameViewMode, bool viaViewMode)
        {
            this._textFont = textFont;
            this._textColor = textColor;
            this._borderColor = borderColor;
            this._backColor1 = backColor1;
            this._backColor2 = backColor2;
            // No range check is made; the handler receives the opacity exactly as given.
            this._opacity = opacity;
            this._gradation = gradation;
            this._notYetReadVisible = notYetReadVisible;
            this._iconViewMode = iconViewMode;
            this._nameViewMode = nameViewMode;
            this._viaViewMode = viaViewMode;
        }


        /// <summary>
        /// The font is neither copied nor disposed here; the sender and handler share the same Font
        /// object and decide who releases it.
        /// </summary>
        public System.Drawing.Font TextFont
        {
            get { return this._textFont; }
            set { this._textFont = value; }
        }

        public System.Drawing.Color TextColor
        {
            get { return this._textColor; }
            set { this._textColor = value; }
        }

        public System.Drawing.Color BorderColor
        {
            get { return this._borderColor; }
            set { this._borderColor = value; }
        }

        public System.Drawing.Color BackColor1
        {
            get { return this._backColor1; }
            set { this._backColor1 = value; }
        }

        public System.Drawing.Color BackColor2
        {
            get { return this._backColor2; }
            set { this._backColor2 = value; }
        }

        public int Opacity
        {
            get { return this._opacity; }
            set { this._opacity = value; }
        }

        public bool Gradation
        {
            get { return this._gradation; }
            set { this._gradation = value; }
        }

        public bool NotYetReadVisible
        {
            get { return this._notYetReadVisible; }
            set { this._notYetReadVisible = value; }
        }

        /// <summary>
        /// The view modes use enums declared in MainForm, the same types FloatingText uses to build
        /// its display strings.
        /// </summary>
        public MainForm.eIconViewMode IconViewMode
        {
            get { return this._iconViewMode; }
            set { this._iconViewMode = value; }
        }

        public MainForm.eNameViewMode NameViewMode
        {
            get { return this._nameViewMode; }
            set { this._nameViewMode = value; }
        }

        public bool ViaViewMode
        {
            get { return this._viaViewMode; }
            set { this._viaViewMode = value; }
        }
    }

    /// <summary>
    /// Handler signature for the appearance-apply event; a handler reads the chosen options from
    /// the properties of a.
    /// </summary>
    public delegate void VisualDialogApplyEventHandler(object sender, VisualDialogApplyEventArgs a);
}
