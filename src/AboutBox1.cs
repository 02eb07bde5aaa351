/*
 * Fills the About dialog's title, labels and description box from attributes of the assembly that
 * holds this code, once, when the dialog is built. A generic helper fetches the first attribute of
 * a given type; each property turns a missing attribute into an empty string, and the title falls
 * back to the assembly's file name.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace TLBar
{
    /// <summary>
    /// The About box: name, version, copyright, company and description, read from the assembly's
    /// attributes.
    /// </summary>
    partial class AboutBox1 : Form
    {
        public AboutBox1()
        {
            // Must come first: the labels are created here and are null before it.
            InitializeComponent();
            this.Text = String.Format("{0} のバージョン情報", AssemblyTitle);
            this.labelProductName.Text = AssemblyProduct;
            this.labelVersion.Text = String.Format("バージョン {0}", AssemblyVersion);
            this.labelCopyright.Text = AssemblyCopyright;
            this.labelCompanyName.Text = AssemblyCompany;
            this.textBoxDescription.Text = AssemblyDescription;
        }

        #region アセンブリ属性アクセサ

        /// <summary>
        /// Returns the first attribute of type T on this assembly, or null when there is none.
        /// </summary>
        private static T Attribute<T>() where T : System.Attribute
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(T), false);
            return attributes.Length == 0 ? null : (T)attributes[0];
        }

        public string AssemblyTitle
        {
            get
            {
                AssemblyTitleAttribute title = Attribute<AssemblyTitleAttribute>();
                // An empty title counts as missing, so a code base ending in TLBar.exe gives the
                // title "TLBar".
                if (title != null && title.Title != "")
                {
                    return title.Title;
                }
                return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public string AssemblyVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public string AssemblyDescription
        {
            get { AssemblyDescriptionAttribute a = Attribute<AssemblyDescriptionAttribute>(); return a == null ? "" : a.Description; }
        }

        public string AssemblyProduct
        {
            get { AssemblyProductAttribute a = Attribute<AssemblyProductAttribute>(); return a == null ? "" : a.Product; }
        }

        public string AssemblyCopyright
        {
            get { AssemblyCopyrightAttribute a = Attribute<AssemblyCopyrightAttribute>(); return a == null ? "" : a.Copyright; }
        }

        public string AssemblyCompany
        {
            get { AssemblyCompanyAttribute a = Attribute<AssemblyCompanyAttribute>(); return a == null ? "" : a.Company; }
        }
        #endregion
    }
}
