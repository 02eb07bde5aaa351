using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace TLBar.Twitter {
    /// <summary>
    /// The PIN dialog of the sign-in: shows the page where the user gets the PIN and takes the PIN.
    /// </summary>
    public partial class OAuthForm2 : Form
    {
        public OAuthForm2() {
            InitializeComponent();
        }

        /// <summary>
        /// The address of the page that shows the PIN.
        /// </summary>
        public string AuthorizeUrl_Text {
            get { return this.linkLabel1.Text; }
            set { this.linkLabel1.Text = value; }
        }

        /// <summary>
        /// The PIN the user typed.
        /// </summary>
        public string Pin_Text {
            get { return this.textBox1.Text; }
            set { this.textBox1.Text = value; }
        }

        private void linkLabel1_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e ) {
            Process.Start( this.linkLabel1.Text );
        }
    }
}
