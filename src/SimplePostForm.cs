/*
 * A borderless compose window: each text change recounts the characters left out of 140, recolors
 * the label and text, and enables or disables the send button. A click, or Ctrl+Enter, posts the
 * text through the TwitterApi passed to the constructor. On success it clears the text and hides
 * the window; on failure it shows a tooltip or message box, and then it recounts either way.
 * Escape hides the window, and AutoResize fits it to a given rectangle.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using TLBar;
using TLBar.Twitter;

namespace TLBar
{
	public partial class SimplePostForm : Form
	{
		TwitterApi twitterApi;
		int originalWidth,  originalHeight;
		public SimplePostForm(TwitterApi api)
		{
			InitializeComponent();
			twitterApi = api;
			this.BackColor = Color.Green;
			// Making the backing color the transparency key makes any area painted green
			// see-through.
			this.TransparencyKey = Color.Green;
			// These are read after InitializeComponent, so they hold the designer size that
			// AutoResize tries to restore.
			this.originalWidth = this.Width;
			this.originalHeight = this.Height;
		}

		/// <summary>描画のパラメータを取得・指定したものへ差し替えます</summary>
		public void SetDrawParameter(
			int opacity,
			Font textFont,
			Color textColor,
			Color borderColor,
			bool gradation,
			Color backColor1,
			Color backColor2
		)
		{
			this.opacity = opacity;
			this.textFont = textFont;
			this.textColor = textColor;
			this.borderColor = borderColor;
			this.gradation = gradation;
			this.backColor1 = backColor1;
			this.backColor2 = backColor2;
		}
		/// <summary>
		/// These defaults stay until SetDrawParameter replaces them.
		/// </summary>
		int opacity = 75;
		Font textFont = new Font(
			"MS UI Gothic",
			10.25F,
			FontStyle.Bold
		);
		Color textColor = Color.White;
		Color borderColor = Color.Blue;
		bool gradation = true;
		Color backColor1 = Color.Black;
		Color backColor2 = Color.DarkBlue;

		private void SimplePostForm_Load(object sender, EventArgs e)
		{
			UpdateLabelAndButton();
		}

		private void button1_Click(object sender, EventArgs e)
		{
			// These checks reject empty text, text over 140 characters, and clicks while the
			// button is disabled, including clicks that come from PerformClick.
			if (this.textBox1.Text.Length == 0) return;
			if (this.textBox1.Text.Length > 140) return;
			if (!this.button1.Enabled) return;

			// The button stays disabled while posting; the finally block works out its state again
			// from the text.
			this.button1.Enabled = false;
			try
			{
				try
				{
					this.twitterApi.Update(this.textBox1.Text);
					// Clearing the text raises TextChanged, which recounts the characters.
					this.textBox1.Text = "";
					this.Hide();
				}
				catch (System.Net.WebException)
				{
					this.toolTip1.ToolTipIcon = ToolTipIcon.Error;

					this.toolTip1.ToolTipTitle = (
						Assembly.GetExecutingAssembly().GetName().Name
						+ " "
						+ Assembly.GetExecutingAssembly().GetName()
							.Version.ToString()
					);
					// The error tooltip appears at the bottom-right corner of the screen area
					// holding this form and stays for 5000 ms.
					this.toolTip1.Show(
						" " + Environment.NewLine
						+ "【エラー】 " + Environment.NewLine
						+ "ツイートに失敗しました。しばらく待ってからやり直してください。"
							+ Environment.NewLine
						+ "文字数が長すぎたり、重複した内容の可能性もあります。"
							+ "確認してください。" + Environment.NewLine
						+ " " + Environment.NewLine
						+ "くり返しエラーが発生する場合は、Twitterの認証に"
							+ "失敗している可能性があります。" + Environment.NewLine
						+ "もう一度、認証をやり直してください。" + Environment.NewLine
						+ " " + Environment.NewLine,
						this,
						Screen.GetWorkingArea(this).Right,
						Screen.GetWorkingArea(this).Bottom,
						5000
					);
				}
				catch (Exception ex)
				{
					string text = "予期していないエラーが発生しました。";
					text += Environment.NewLine;
					text += ex.Message;
					MessageBox.Show(
						text, 
						"例外発生 - reload(Main)", 
						MessageBoxButtons.OK, 
						MessageBoxIcon.Stop
					);
				}
			}
			finally
			{
				// This runs after success or either failure; after a successful post the empty
				// text gives a count of 140, so the button ends up disabled.
				UpdateLabelAndButton();
			}
		}

		/// <summary>
		/// スクリーンサイズ内に収まるように（《できれば》オリジナルサイズに戻るように）リサイズします。
		/// </summary>
		/// <param name="rect"></param>
		public void AutoResize(Rectangle rect)
		{
			// もし自フォームがスクリーンのサイズより大きければ
			if (this.Width > rect.Width)
			{
				// 幅を小さく(スクリーンサイズ内におさまるように)する
				this.Width = rect.Width;
			}
			if (this.Height > rect.Height)
			{
				this.Height = rect.Height;
			}

			// もし破たんしていなければ
			if (this.Width < rect.Width)
			{
				// Example: with the designer width 497 and a rectangle width of 1000, a form
				// narrowed to 400 goes back to 497; with a rectangle width of 300, it is held at
				// 300.
				if (this.originalWidth < rect.Width)
				{
					this.Width = originalWidth;
				}
				else
				{
					this.Width = rect.Width;
				}
			}
			if (this.Height < rect.Height)
			{
				if (this.originalHeight < rect.Height)
				{
					this.Height = originalHeight;
				}
				else
				{
					this.Height = rect.Height;
				}
			}

		}

		private void textBox1_TextChanged(object sender, EventArgs e)
		{
			UpdateLabelAndButton();
		}

		void UpdateLabelAndButton()
		{
			// Example: 150 characters give -10, which shows red and disables the button; 125 give
			// 15, which shows dark red but stays enabled; empty text gives 140 and disables the
			// button.
			int count = 140 - this.textBox1.Text.Length;
			this.label1.Text = count.ToString("D");
			if (0 > count)
			{
				this.label1.ForeColor = Color.Red;
				this.textBox1.ForeColor = Color.Red;
				this.button1.Enabled = false;
			}
			else if (20 > count)
			{
				this.label1.ForeColor = Color.DarkRed;
				this.textBox1.ForeColor = Color.DarkRed;
				this.button1.Enabled = true;
			}
			else if (count == 140)
			{
				this.label1.ForeColor = SystemColors.WindowText;
				this.textBox1.ForeColor = SystemColors.WindowText;
				this.button1.Enabled = false;
			}
			else
			{
				this.label1.ForeColor = SystemColors.WindowText;
				this.textBox1.ForeColor = SystemColors.WindowText;
				this.button1.Enabled = true;
			}

			this.Invalidate();
		}

		private void textBox1_KeyDown(object sender, KeyEventArgs e)
		{
			// CTRL + Enter
			if (e.Control && e.KeyCode == Keys.Return)
			{
				// Ctrl+Enter reuses the click handler and its checks.
				this.button1.PerformClick();
			}
			if (e.KeyCode == Keys.Escape)
			{
				this.Hide();
			}
		}

		private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
		{
			switch (e.KeyChar)
			{
				// These characters, including the line feed that Ctrl+Enter types, are kept out of
				// the text; KeyDown acts on these keys instead.
				case '\r':
				case (char)Keys.Escape:
				case '\n':
					e.Handled = true;
					break;
			}
		}
	}
}
