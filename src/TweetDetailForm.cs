using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TLBar {
	/// <summary>
	/// One post in a window of its own: the icon, name and user name, the text, its time and
	/// "via source", drawn in the colours and opacity of the post list.
	/// </summary>
	public partial class TweetDetailForm : Form {

		private Color backColor1 = Color.Black;
		private Color backColor2 = Color.DarkBlue;
		private bool gradation = true;

		public TweetDetailForm() {
			InitializeComponent();
			this.IsBusy = true;
		}

		/// <summary>
		/// True until the text is in.
		/// </summary>
		public bool IsBusy { get; private set; }

		public void SetFormPos(int x, int y) {
			this.Location = new Point(x, y);
		}

		/// <summary>
		/// 描画パラメータを設定する
		/// </summary>
		public void SetDrawParameter(int opacity, Font textFont, Color textColor, Color borderColor, bool gradation, Color backColor1, Color backColor2) {
			this.Opacity = opacity / 100f;
			this.gradation = gradation;
			this.backColor1 = backColor1;
			this.backColor2 = backColor2;
			// With the gradient on, the plain back colour is the average of both colours, as in
			// the post list.
			this.BackColor = gradation ? Color.FromArgb((backColor1.R + backColor2.R) / 2,
				(backColor1.G + backColor2.G) / 2, (backColor1.B + backColor2.B) / 2) : backColor1;
			this.textBox1.BackColor = this.BackColor;
			this.ForeColor = textColor;
			this.textBox1.ForeColor = textColor;
			this.linkLabel1.LinkColor = textColor;
			this.linkLabel1.ActiveLinkColor = textColor;
			this.linkLabel1.VisitedLinkColor = textColor;
		}

		public void SetTweetData(string name, string username, string datetime, string source, string source_url) {
			this.labelName.Text = name + " (" + username + ")";
			this.linkLabel1.Text = datetime + " via " + source;
			this.linkLabel1.Links.Clear();
			this.linkLabel1.Links.Add(datetime.Length + 5, source.Length, source_url);
		}

		public void SetProfileImage(Image image) {
			this.pictureBox1.Image = image;
		}

		public void SetDocumentText(string text) {
			this.textBox1.Text = text;
			this.textBox1.Select(0, 0);
			this.IsBusy = false;
		}

		protected override void OnPaintBackground(PaintEventArgs e) {
			if(this.gradation == false || this.ClientRectangle.Width == 0) {
				base.OnPaintBackground(e);
				return;
			}
			using(var brush = new LinearGradientBrush(this.ClientRectangle, this.backColor1, this.backColor2,
				LinearGradientMode.Horizontal)) {
				brush.GammaCorrection = true;
				e.Graphics.FillRectangle(brush, this.ClientRectangle);
			}
		}

		private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			// Only absolute http or https link data is opened, as in the post list.
			string linkString = e.Link.LinkData as string;
			Uri linkUri;
			if(linkString != null && Uri.TryCreate(linkString, UriKind.Absolute, out linkUri) &&
				(linkUri.Scheme == Uri.UriSchemeHttp || linkUri.Scheme == Uri.UriSchemeHttps)) { Process.Start(linkString); }
		}
	}
}
