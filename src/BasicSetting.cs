/*
 * Plain setting holders with public fields and built-in defaults, one class per area: general
 * behaviour, account, appearance, scroll speed and timeline filter. SettingFormApplyEventArgs
 * bundles one fresh instance of each, so a handler that receives it sees these defaults in every
 * field the sender did not overwrite.
 */
using System;

namespace TLBar
{
    public class BasicSetting
    {
        public bool repeatMode = false;
        public int reloadPeriod = 60;
        public int reloadCount = 20;
        public int repeatCount = 5;
        public bool topMost = true;
    }

    public class AuthSetting
    {
        public TLBar.Twitter.TwitterStatus.UserStatus userStatus = new TLBar.Twitter.TwitterStatus.UserStatus();
    }

    public class VisualSetting
    {
        /// <summary>
        /// Each VisualSetting builds its own Font object; Font holds a GDI handle, so a replaced
        /// font is not released by this class.
        /// </summary>
        public System.Drawing.Font textFont =
            new System.Drawing.Font("MS UI Gothic", 20.25F, System.Drawing.FontStyle.Bold);
        public System.Drawing.Color textColor = System.Drawing.Color.White;
        public System.Drawing.Color borderColor = System.Drawing.Color.Blue;
        public System.Drawing.Color backColor1 = System.Drawing.Color.Black;
        public System.Drawing.Color backColor2 = System.Drawing.Color.DarkBlue;
        /// <summary>
        /// No range check is made here; whatever value is stored is passed on as is.
        /// </summary>
        public int opacity = 75;
        public bool gradation = true;
        public bool notYetReadVisible = false;
        /// <summary>
        /// The view-mode defaults use enums declared in MainForm, so those enums must keep these
        /// members for this file to compile.
        /// </summary>
        public MainForm.eIconViewMode iconViewMode = MainForm.eIconViewMode.Bigger;
        public MainForm.eNameViewMode nameViewMode = MainForm.eNameViewMode.ProfileName;
        public bool viaViewMode = false;
    }

    public class SpeedSetting
    {
        public int fps = 60;
        public double scrollDistance = 1;
    }

    public class FilterSetting
    {
        public MainForm.eFilterMode filterMode = MainForm.eFilterMode.Home;
        public string filterListId = "";
    }


    public class SettingFormApplyEventArgs : System.EventArgs
    {
        /// <summary>
        /// Every field starts as a new, non-null instance, so a handler can read any group without
        /// a null check unless a sender assigns null.
        /// </summary>
        public BasicSetting basicSetting =
            new TLBar.BasicSetting();
        public AuthSetting authSetting =
            new TLBar.AuthSetting();
        public VisualSetting visualSetting =
            new TLBar.VisualSetting();
        public SpeedSetting speedSetting =
            new TLBar.SpeedSetting();
        public FilterSetting filterSetting =
            new TLBar.FilterSetting();
    }
}
