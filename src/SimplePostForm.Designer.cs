namespace TLBar
{
	partial class SimplePostForm
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();

			textBox1 = new System.Windows.Forms.TextBox();
			button1 = new System.Windows.Forms.Button();
			label1 = new System.Windows.Forms.Label();
			toolTip1 = new System.Windows.Forms.ToolTip(
				components
			);

			this.SuspendLayout();

			textBox1.Anchor = (
				(System.Windows.Forms.AnchorStyles)(
					System.Windows.Forms.AnchorStyles.Left
					|
					System.Windows.Forms.AnchorStyles.Right
				)
			);
			textBox1.Font = new System.Drawing.Font(
				"MS UI Gothic",
				12F
			);
			textBox1.Location = new System.Drawing.Point(6, 6);
			textBox1.Name = "textBox1";
			textBox1.Size = new System.Drawing.Size(339, 23);
			textBox1.TabIndex = 0;
			textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
			textBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox1_KeyDown);
			textBox1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBox1_KeyPress);

			button1.Anchor =
				System.Windows.Forms.AnchorStyles.Right;
			button1.Location = new System.Drawing.Point(412, 6);
			button1.Name = "button1";
			button1.Size = new System.Drawing.Size(75, 23);
			button1.TabIndex = 2;
			button1.Text = "ツイート";
			button1.UseVisualStyleBackColor = true;
			button1.Click += new System.EventHandler(this.button1_Click);

			label1.Anchor =
				System.Windows.Forms.AnchorStyles.Right;
			label1.BackColor = System.Drawing.SystemColors.Window;
			label1.BorderStyle =
				System.Windows.Forms.BorderStyle.FixedSingle;
			label1.Font = new System.Drawing.Font(
				"MS UI Gothic",
				12F,
				System.Drawing.FontStyle.Bold
			);
			label1.ForeColor = System.Drawing.SystemColors.WindowText;
			label1.Location = new System.Drawing.Point(351, 6);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(55, 23);
			label1.TabIndex = 1;
			label1.Text = "140";
			label1.TextAlign =
				System.Drawing.ContentAlignment.MiddleRight;

			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode =
				System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(497, 36);
			this.ControlBox = false;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.textBox1);
			this.DoubleBuffered = true;
			this.FormBorderStyle =
				System.Windows.Forms.FormBorderStyle.None;
			this.Name = "SimplePostForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition =
				System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "SimplePostForm";
			this.Load += new System.EventHandler(this.SimplePostForm_Load);

			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ToolTip toolTip1;
	}
}
