namespace TLBar
{
	partial class SettingForm
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// </summary>
		private void InitializeComponent()
		{
			tabControl1 = new System.Windows.Forms.TabControl();
			tabBasic = new System.Windows.Forms.TabPage();
			tabAuth = new System.Windows.Forms.TabPage();
			tabVisual = new System.Windows.Forms.TabPage();
			tabSpeed = new System.Windows.Forms.TabPage();
			tabFilter = new System.Windows.Forms.TabPage();
			labelReloadPeriod = new System.Windows.Forms.Label();
			numericReloadPeriod = new System.Windows.Forms.NumericUpDown();
			labelReloadCount = new System.Windows.Forms.Label();
			numericReloadCount = new System.Windows.Forms.NumericUpDown();
			checkTopMost = new System.Windows.Forms.CheckBox();
			checkRepeatMode = new System.Windows.Forms.CheckBox();
			labelRepeatCount = new System.Windows.Forms.Label();
			numericRepeatCount = new System.Windows.Forms.NumericUpDown();
			pictureUser = new System.Windows.Forms.PictureBox();
			labelUser = new System.Windows.Forms.Label();
			buttonAuth = new System.Windows.Forms.Button();
			buttonFont = new System.Windows.Forms.Button();
			labelFont = new System.Windows.Forms.Label();
			buttonTextColor = new System.Windows.Forms.Button();
			buttonBorderColor = new System.Windows.Forms.Button();
			buttonBackColor1 = new System.Windows.Forms.Button();
			buttonBackColor2 = new System.Windows.Forms.Button();
			labelOpacity = new System.Windows.Forms.Label();
			numericOpacity = new System.Windows.Forms.NumericUpDown();
			checkGradation = new System.Windows.Forms.CheckBox();
			checkNotYetRead = new System.Windows.Forms.CheckBox();
			labelIcon = new System.Windows.Forms.Label();
			comboIcon = new System.Windows.Forms.ComboBox();
			labelName = new System.Windows.Forms.Label();
			comboName = new System.Windows.Forms.ComboBox();
			checkVia = new System.Windows.Forms.CheckBox();
			labelFps = new System.Windows.Forms.Label();
			numericFps = new System.Windows.Forms.NumericUpDown();
			labelScrollDistance = new System.Windows.Forms.Label();
			numericScrollDistance = new System.Windows.Forms.NumericUpDown();
			radioHome = new System.Windows.Forms.RadioButton();
			radioList = new System.Windows.Forms.RadioButton();
			comboLists = new System.Windows.Forms.ComboBox();
			panelSample = new System.Windows.Forms.Panel();
			panelButtons = new System.Windows.Forms.Panel();
			buttonOK = new System.Windows.Forms.Button();
			buttonCancel = new System.Windows.Forms.Button();
			buttonApply = new System.Windows.Forms.Button();

			this.SuspendLayout();

			tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			tabControl1.Controls.Add(tabBasic);
			tabControl1.Controls.Add(tabAuth);
			tabControl1.Controls.Add(tabVisual);
			tabControl1.Controls.Add(tabSpeed);
			tabControl1.Controls.Add(tabFilter);
			tabControl1.Name = "tabControl1";
			tabControl1.TabIndex = 0;

			// 基本
			tabBasic.Text = "基本";
			tabBasic.Name = "tabBasic";
			tabBasic.Controls.Add(labelReloadPeriod);
			tabBasic.Controls.Add(numericReloadPeriod);
			tabBasic.Controls.Add(labelReloadCount);
			tabBasic.Controls.Add(numericReloadCount);
			tabBasic.Controls.Add(checkTopMost);
			tabBasic.Controls.Add(checkRepeatMode);
			tabBasic.Controls.Add(labelRepeatCount);
			tabBasic.Controls.Add(numericRepeatCount);
			labelReloadPeriod.Location = new System.Drawing.Point(12, 16);
			labelReloadPeriod.Size = new System.Drawing.Size(200, 20);
			labelReloadPeriod.Text = "読み込み間隔（秒）";
			numericReloadPeriod.Location = new System.Drawing.Point(220, 14);
			numericReloadPeriod.Size = new System.Drawing.Size(80, 19);
			numericReloadPeriod.Minimum = new decimal(10);
			numericReloadPeriod.Maximum = new decimal(3600);
			labelReloadCount.Location = new System.Drawing.Point(12, 46);
			labelReloadCount.Size = new System.Drawing.Size(200, 20);
			labelReloadCount.Text = "一度に読み込む件数";
			numericReloadCount.Location = new System.Drawing.Point(220, 44);
			numericReloadCount.Size = new System.Drawing.Size(80, 19);
			numericReloadCount.Minimum = new decimal(1);
			numericReloadCount.Maximum = new decimal(200);
			checkTopMost.Location = new System.Drawing.Point(12, 76);
			checkTopMost.Size = new System.Drawing.Size(380, 20);
			checkTopMost.Text = "常に最前面に表示する";
			checkRepeatMode.Location = new System.Drawing.Point(12, 106);
			checkRepeatMode.Size = new System.Drawing.Size(380, 20);
			checkRepeatMode.Text = "未読がないときは最近のツイートをくり返し表示する";
			labelRepeatCount.Location = new System.Drawing.Point(30, 136);
			labelRepeatCount.Size = new System.Drawing.Size(182, 20);
			labelRepeatCount.Text = "くり返す件数";
			numericRepeatCount.Location = new System.Drawing.Point(220, 134);
			numericRepeatCount.Size = new System.Drawing.Size(80, 19);
			numericRepeatCount.Minimum = new decimal(1);
			numericRepeatCount.Maximum = new decimal(100);

			// 認証
			tabAuth.Text = "認証";
			tabAuth.Name = "tabAuth";
			tabAuth.Controls.Add(pictureUser);
			tabAuth.Controls.Add(labelUser);
			tabAuth.Controls.Add(buttonAuth);
			pictureUser.Location = new System.Drawing.Point(12, 16);
			pictureUser.Size = new System.Drawing.Size(48, 48);
			labelUser.Location = new System.Drawing.Point(72, 16);
			labelUser.Size = new System.Drawing.Size(320, 48);
			buttonAuth.Location = new System.Drawing.Point(12, 80);
			buttonAuth.Size = new System.Drawing.Size(160, 25);
			buttonAuth.Text = "認証をやり直す";
			buttonAuth.UseVisualStyleBackColor = true;
			buttonAuth.Click += new System.EventHandler(this.buttonAuth_Click);

			// 表示
			tabVisual.Text = "表示";
			tabVisual.Name = "tabVisual";
			tabVisual.Controls.Add(buttonFont);
			tabVisual.Controls.Add(labelFont);
			tabVisual.Controls.Add(buttonTextColor);
			tabVisual.Controls.Add(buttonBorderColor);
			tabVisual.Controls.Add(buttonBackColor1);
			tabVisual.Controls.Add(buttonBackColor2);
			tabVisual.Controls.Add(labelOpacity);
			tabVisual.Controls.Add(numericOpacity);
			tabVisual.Controls.Add(checkGradation);
			tabVisual.Controls.Add(checkNotYetRead);
			tabVisual.Controls.Add(labelIcon);
			tabVisual.Controls.Add(comboIcon);
			tabVisual.Controls.Add(labelName);
			tabVisual.Controls.Add(comboName);
			tabVisual.Controls.Add(checkVia);
			buttonFont.Location = new System.Drawing.Point(12, 10);
			buttonFont.Size = new System.Drawing.Size(90, 23);
			buttonFont.Text = "フォント...";
			buttonFont.UseVisualStyleBackColor = true;
			buttonFont.Click += new System.EventHandler(this.buttonFont_Click);
			labelFont.Location = new System.Drawing.Point(110, 14);
			labelFont.Size = new System.Drawing.Size(280, 20);
			buttonTextColor.Location = new System.Drawing.Point(12, 40);
			buttonTextColor.Size = new System.Drawing.Size(90, 23);
			buttonTextColor.Text = "文字色";
			buttonBorderColor.Location = new System.Drawing.Point(108, 40);
			buttonBorderColor.Size = new System.Drawing.Size(90, 23);
			buttonBorderColor.Text = "縁取り色";
			buttonBackColor1.Location = new System.Drawing.Point(204, 40);
			buttonBackColor1.Size = new System.Drawing.Size(90, 23);
			buttonBackColor1.Text = "背景色1";
			buttonBackColor2.Location = new System.Drawing.Point(300, 40);
			buttonBackColor2.Size = new System.Drawing.Size(90, 23);
			buttonBackColor2.Text = "背景色2";
			buttonTextColor.Click += new System.EventHandler(this.buttonColor_Click);
			buttonBorderColor.Click += new System.EventHandler(this.buttonColor_Click);
			buttonBackColor1.Click += new System.EventHandler(this.buttonColor_Click);
			buttonBackColor2.Click += new System.EventHandler(this.buttonColor_Click);
			labelOpacity.Location = new System.Drawing.Point(12, 74);
			labelOpacity.Size = new System.Drawing.Size(120, 20);
			labelOpacity.Text = "不透明度（％）";
			numericOpacity.Location = new System.Drawing.Point(140, 72);
			numericOpacity.Size = new System.Drawing.Size(70, 19);
			numericOpacity.Minimum = new decimal(10);
			numericOpacity.Maximum = new decimal(100);
			checkGradation.Location = new System.Drawing.Point(12, 100);
			checkGradation.Size = new System.Drawing.Size(190, 20);
			checkGradation.Text = "背景をグラデーションにする";
			checkGradation.CheckedChanged += new System.EventHandler(this.sample_Changed);
			checkNotYetRead.Location = new System.Drawing.Point(210, 100);
			checkNotYetRead.Size = new System.Drawing.Size(180, 20);
			checkNotYetRead.Text = "未読数を表示する";
			labelIcon.Location = new System.Drawing.Point(12, 130);
			labelIcon.Size = new System.Drawing.Size(120, 20);
			labelIcon.Text = "アイコン";
			comboIcon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboIcon.Items.AddRange(new object[] { "自動（文字の高さ）", "大（73px）", "中（48px）", "小（24px）", "表示しない" });
			comboIcon.Location = new System.Drawing.Point(140, 127);
			comboIcon.Size = new System.Drawing.Size(250, 20);
			comboIcon.SelectedIndexChanged += new System.EventHandler(this.sample_Changed);
			labelName.Location = new System.Drawing.Point(12, 160);
			labelName.Size = new System.Drawing.Size(120, 20);
			labelName.Text = "名前";
			comboName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboName.Items.AddRange(new object[] { "名前", "ユーザ名", "名前／ユーザ名", "ユーザ名／名前", "表示しない" });
			comboName.Location = new System.Drawing.Point(140, 157);
			comboName.Size = new System.Drawing.Size(250, 20);
			comboName.SelectedIndexChanged += new System.EventHandler(this.sample_Changed);
			checkVia.Location = new System.Drawing.Point(12, 190);
			checkVia.Size = new System.Drawing.Size(380, 20);
			checkVia.Text = "クライアント名（via）を表示する";
			checkVia.CheckedChanged += new System.EventHandler(this.sample_Changed);

			// 速度
			tabSpeed.Text = "速度";
			tabSpeed.Name = "tabSpeed";
			tabSpeed.Controls.Add(labelFps);
			tabSpeed.Controls.Add(numericFps);
			tabSpeed.Controls.Add(labelScrollDistance);
			tabSpeed.Controls.Add(numericScrollDistance);
			labelFps.Location = new System.Drawing.Point(12, 16);
			labelFps.Size = new System.Drawing.Size(200, 20);
			labelFps.Text = "1秒あたりのフレーム数（FPS）";
			numericFps.Location = new System.Drawing.Point(220, 14);
			numericFps.Size = new System.Drawing.Size(80, 19);
			numericFps.Minimum = new decimal(1);
			numericFps.Maximum = new decimal(120);
			labelScrollDistance.Location = new System.Drawing.Point(12, 46);
			labelScrollDistance.Size = new System.Drawing.Size(200, 20);
			labelScrollDistance.Text = "1フレームの移動量（ピクセル）";
			numericScrollDistance.DecimalPlaces = 1;
			numericScrollDistance.Increment = new decimal(0.5);
			numericScrollDistance.Location = new System.Drawing.Point(220, 44);
			numericScrollDistance.Size = new System.Drawing.Size(80, 19);
			numericScrollDistance.Minimum = new decimal(0.1);
			numericScrollDistance.Maximum = new decimal(50);

			// フィルタ
			tabFilter.Text = "表示するツイート";
			tabFilter.Name = "tabFilter";
			tabFilter.Controls.Add(radioHome);
			tabFilter.Controls.Add(radioList);
			tabFilter.Controls.Add(comboLists);
			radioHome.Location = new System.Drawing.Point(12, 16);
			radioHome.Size = new System.Drawing.Size(380, 20);
			radioHome.Text = "ホーム";
			radioList.Location = new System.Drawing.Point(12, 46);
			radioList.Size = new System.Drawing.Size(80, 20);
			radioList.Text = "リスト";
			comboLists.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			comboLists.Location = new System.Drawing.Point(100, 45);
			comboLists.Size = new System.Drawing.Size(290, 20);

			panelSample.Dock = System.Windows.Forms.DockStyle.Bottom;
			panelSample.Name = "panelSample";
			panelSample.Paint += new System.Windows.Forms.PaintEventHandler(this.panelSample_Paint);

			panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			panelButtons.Height = 40;
			panelButtons.Controls.Add(buttonOK);
			panelButtons.Controls.Add(buttonCancel);
			panelButtons.Controls.Add(buttonApply);
			buttonOK.Location = new System.Drawing.Point(178, 8);
			buttonOK.Size = new System.Drawing.Size(75, 23);
			buttonOK.Text = "OK";
			buttonOK.UseVisualStyleBackColor = true;
			buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			buttonCancel.Location = new System.Drawing.Point(259, 8);
			buttonCancel.Size = new System.Drawing.Size(75, 23);
			buttonCancel.Text = "キャンセル";
			buttonCancel.UseVisualStyleBackColor = true;
			buttonApply.Location = new System.Drawing.Point(340, 8);
			buttonApply.Size = new System.Drawing.Size(75, 23);
			buttonApply.Text = "適用";
			buttonApply.UseVisualStyleBackColor = true;
			buttonApply.Click += new System.EventHandler(this.buttonApply_Click);

			this.AcceptButton = buttonOK;
			this.CancelButton = buttonCancel;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(424, 290);
			this.Controls.Add(tabControl1);
			this.Controls.Add(panelSample);
			this.Controls.Add(panelButtons);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SettingForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "設定 - TLBar";
			this.Load += new System.EventHandler(this.SettingForm_Load);

			this.ResumeLayout(false);
		}

		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabBasic;
		private System.Windows.Forms.TabPage tabAuth;
		private System.Windows.Forms.TabPage tabVisual;
		private System.Windows.Forms.TabPage tabSpeed;
		private System.Windows.Forms.TabPage tabFilter;
		private System.Windows.Forms.Label labelReloadPeriod;
		private System.Windows.Forms.NumericUpDown numericReloadPeriod;
		private System.Windows.Forms.Label labelReloadCount;
		private System.Windows.Forms.NumericUpDown numericReloadCount;
		private System.Windows.Forms.CheckBox checkTopMost;
		private System.Windows.Forms.CheckBox checkRepeatMode;
		private System.Windows.Forms.Label labelRepeatCount;
		private System.Windows.Forms.NumericUpDown numericRepeatCount;
		private System.Windows.Forms.PictureBox pictureUser;
		private System.Windows.Forms.Label labelUser;
		private System.Windows.Forms.Button buttonAuth;
		private System.Windows.Forms.Button buttonFont;
		private System.Windows.Forms.Label labelFont;
		private System.Windows.Forms.Button buttonTextColor;
		private System.Windows.Forms.Button buttonBorderColor;
		private System.Windows.Forms.Button buttonBackColor1;
		private System.Windows.Forms.Button buttonBackColor2;
		private System.Windows.Forms.Label labelOpacity;
		private System.Windows.Forms.NumericUpDown numericOpacity;
		private System.Windows.Forms.CheckBox checkGradation;
		private System.Windows.Forms.CheckBox checkNotYetRead;
		private System.Windows.Forms.Label labelIcon;
		private System.Windows.Forms.ComboBox comboIcon;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.ComboBox comboName;
		private System.Windows.Forms.CheckBox checkVia;
		private System.Windows.Forms.Label labelFps;
		private System.Windows.Forms.NumericUpDown numericFps;
		private System.Windows.Forms.Label labelScrollDistance;
		private System.Windows.Forms.NumericUpDown numericScrollDistance;
		private System.Windows.Forms.RadioButton radioHome;
		private System.Windows.Forms.RadioButton radioList;
		private System.Windows.Forms.ComboBox comboLists;
		private System.Windows.Forms.Panel panelSample;
		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonApply;
	}
}
