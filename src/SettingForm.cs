using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using TLBar.Twitter;

namespace TLBar
{
	/// <summary>
	/// The settings dialog. It shows the values of param when it opens, and writes the chosen ones
	/// back into param on OK and on 適用.
	/// </summary>
	public partial class SettingForm : Form
	{
		/// <summary>
		/// Height of the sample strip in pixels. It is read only in Load, so it must be set before
		/// the dialog is shown.
		/// </summary>
		public int sampleAreaHeight = 48;
		public TwitterApi twitterApi;
		/// <summary>Null when the lists could not be read.</summary>
		public IList<TwitterLists> twitterLists;
		public SettingFormApplyEventArgs param;

		public event EventHandler<SettingFormApplyEventArgs> RaiseSettingFormApplyEvent;
		public event EventHandler RaiseSettingFormReloadEvent;

		// The order of the items of comboIcon.
		static readonly MainForm.eIconViewMode[] iconViewModes = {
			MainForm.eIconViewMode.Auto,
			MainForm.eIconViewMode.Bigger,
			MainForm.eIconViewMode.Normal,
			MainForm.eIconViewMode.Mini,
			MainForm.eIconViewMode.None
		};

		Font textFont;

		public SettingForm()
		{
			InitializeComponent();
		}

		private void SettingForm_Load(object sender, EventArgs e)
		{
			// The form grows by the strip's height so the tab pages keep their designed size.
			this.panelSample.Height = this.sampleAreaHeight;
			this.Height += this.sampleAreaHeight;

			SetValue(this.numericReloadPeriod, param.basicSetting.reloadPeriod);
			SetValue(this.numericReloadCount, param.basicSetting.reloadCount);
			this.checkTopMost.Checked = param.basicSetting.topMost;
			this.checkRepeatMode.Checked = param.basicSetting.repeatMode;
			SetValue(this.numericRepeatCount, param.basicSetting.repeatCount);

			ShowUser();

			this.textFont = param.visualSetting.textFont;
			this.labelFont.Text = this.textFont.Name + "  " + this.textFont.SizeInPoints + "pt";
			this.buttonTextColor.BackColor = param.visualSetting.textColor;
			this.buttonBorderColor.BackColor = param.visualSetting.borderColor;
			this.buttonBackColor1.BackColor = param.visualSetting.backColor1;
			this.buttonBackColor2.BackColor = param.visualSetting.backColor2;
			SetValue(this.numericOpacity, param.visualSetting.opacity);
			this.checkGradation.Checked = param.visualSetting.gradation;
			this.checkNotYetRead.Checked = param.visualSetting.notYetReadVisible;
			// IndexOf gives -1 for a mode missing from iconViewModes, which falls back to the
			// first item, Auto.
			this.comboIcon.SelectedIndex = Math.Max(0, Array.IndexOf(iconViewModes, param.visualSetting.iconViewMode));
			// Clamped to 0..4 so any stored value selects an item. StoreParam casts the index
			// back, so the items must keep the enum's order.
			this.comboName.SelectedIndex = Math.Min(Math.Max(0, (int)param.visualSetting.nameViewMode), this.comboName.Items.Count - 1);
			this.checkVia.Checked = param.visualSetting.viaViewMode;

			SetValue(this.numericFps, param.speedSetting.fps);
			SetValue(this.numericScrollDistance, (decimal)param.speedSetting.scrollDistance);

			// ShowLists must run first: it decides whether radioList is enabled, and list mode is
			// restored only when at least one list exists.
			ShowLists();
			this.radioList.Checked = param.filterSetting.filterMode == MainForm.eFilterMode.List && this.radioList.Enabled;
			this.radioHome.Checked = !this.radioList.Checked;
		}

		/// <summary>
		/// Puts a value into a number field, held within the field's range.
		/// </summary>
		static void SetValue(NumericUpDown numeric, decimal value)
		{
			// Setting Value outside Minimum..Maximum throws, so stored values are clamped first.
			// An opacity of 150 shows as 100, a reload period of 5 as 10.
			numeric.Value = Math.Min(numeric.Maximum, Math.Max(numeric.Minimum, value));
		}

		void ShowUser()
		{
			TwitterStatus.UserStatus user = param.authSetting.userStatus;
			this.labelUser.Text = user == null ? "（認証されていません）" : user.Name + Environment.NewLine + "@" + user.Screen_name;
			Image image = user == null ? null : CommonGraphics.getUserProfileImage(user.ProfileImageUrl);
			this.pictureUser.Image = image == null ? null : CommonGraphics.drawProfileImage(MainForm.eIconViewMode.Bigger, 48, image, true);
		}

		void ShowLists()
		{
			this.comboLists.Items.Clear();
			if (this.twitterLists != null)
			{
				foreach (TwitterLists list in this.twitterLists)
				{
					this.comboLists.Items.Add(list.FullName);
					if (list.ID == param.filterSetting.filterListId)
					{
						// The item just added is the last one; if several lists share the ID, the
						// last of them stays selected.
						this.comboLists.SelectedIndex = this.comboLists.Items.Count - 1;
					}
				}
			}
			// When the stored list is not found, the first list is chosen.
			if (this.comboLists.SelectedIndex < 0 && this.comboLists.Items.Count > 0)
			{
				this.comboLists.SelectedIndex = 0;
			}
			this.radioList.Enabled = this.comboLists.Items.Count > 0;
			this.comboLists.Enabled = this.radioList.Enabled;
		}

		/// <summary>
		/// Writes the values chosen in the dialog into param.
		/// </summary>
		void StoreParam()
		{
			param.basicSetting.reloadPeriod = (int)this.numericReloadPeriod.Value;
			param.basicSetting.reloadCount = (int)this.numericReloadCount.Value;
			param.basicSetting.topMost = this.checkTopMost.Checked;
			param.basicSetting.repeatMode = this.checkRepeatMode.Checked;
			param.basicSetting.repeatCount = (int)this.numericRepeatCount.Value;

			param.visualSetting.textFont = this.textFont;
			param.visualSetting.textColor = this.buttonTextColor.BackColor;
			param.visualSetting.borderColor = this.buttonBorderColor.BackColor;
			param.visualSetting.backColor1 = this.buttonBackColor1.BackColor;
			param.visualSetting.backColor2 = this.buttonBackColor2.BackColor;
			param.visualSetting.opacity = (int)this.numericOpacity.Value;
			param.visualSetting.gradation = this.checkGradation.Checked;
			param.visualSetting.notYetReadVisible = this.checkNotYetRead.Checked;
			param.visualSetting.iconViewMode = iconViewModes[this.comboIcon.SelectedIndex];
			param.visualSetting.nameViewMode = (MainForm.eNameViewMode)this.comboName.SelectedIndex;
			param.visualSetting.viaViewMode = this.checkVia.Checked;

			param.speedSetting.fps = (int)this.numericFps.Value;
			param.speedSetting.scrollDistance = (double)this.numericScrollDistance.Value;

			if (this.radioList.Checked && this.comboLists.SelectedIndex >= 0)
			{
				param.filterSetting.filterMode = MainForm.eFilterMode.List;
				// Combo items are added in twitterLists order, so the same index finds the list.
				param.filterSetting.filterListId = this.twitterLists[this.comboLists.SelectedIndex].ID;
			}
			else
			{
				// filterListId keeps its old value.
				param.filterSetting.filterMode = MainForm.eFilterMode.Home;
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			StoreParam();
			// Setting DialogResult closes the modal dialog. Cancel closes it without writing to
			// param.
			this.DialogResult = DialogResult.OK;
		}

		private void buttonApply_Click(object sender, EventArgs e)
		{
			// Unlike OK, the dialog stays open, and listeners get the updated param at once.
			StoreParam();
			if (RaiseSettingFormApplyEvent != null)
			{
				RaiseSettingFormApplyEvent(this, param);
			}
		}

		/// <summary>
		/// Signs in again; after a new sign-in the new user and lists are shown, and the bar goes
		/// back to the home timeline.
		/// </summary>
		private void buttonAuth_Click(object sender, EventArgs e)
		{
			// A failed sign-in leaves everything unchanged.
			if (this.twitterApi.AuthSetting() == false)
			{
				return;
			}
			param.authSetting.userStatus = this.twitterApi.GetAuthUserStatus();
			ShowUser();
			this.twitterLists = this.twitterApi.GetLists();
			ShowLists();
			// The earlier list choice is not carried over to the new account. Home reaches param
			// only on OK or 適用.
			this.radioHome.Checked = true;
			this.panelSample.Invalidate();
			if (RaiseSettingFormReloadEvent != null)
			{
				RaiseSettingFormReloadEvent(this, EventArgs.Empty);
			}
		}

		private void buttonFont_Click(object sender, EventArgs e)
		{
			using (FontDialog dialog = new FontDialog())
			{
				dialog.Font = this.textFont;
				if (dialog.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
				this.textFont = dialog.Font;
			}
			this.labelFont.Text = this.textFont.Name + "  " + this.textFont.SizeInPoints + "pt";
			this.panelSample.Invalidate();
		}

		/// <summary>
		/// Each colour button holds its colour as its BackColor.
		/// </summary>
		private void buttonColor_Click(object sender, EventArgs e)
		{
			Button button = (Button)sender;
			using (ColorDialog dialog = new ColorDialog())
			{
				dialog.Color = button.BackColor;
				if (dialog.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
				button.BackColor = dialog.Color;
			}
			this.panelSample.Invalidate();
		}

		private void sample_Changed(object sender, EventArgs e)
		{
			this.panelSample.Invalidate();
		}

		/// <summary>
		/// Draws a sample text on the chosen background, as the bar would.
		/// </summary>
		private void panelSample_Paint(object sender, PaintEventArgs e)
		{
			Rectangle rect = this.panelSample.ClientRectangle;
			if (this.checkGradation.Checked)
			{
				using (LinearGradientBrush brush = new LinearGradientBrush(rect, this.buttonBackColor1.BackColor, this.buttonBackColor2.BackColor, LinearGradientMode.Horizontal))
				{
					brush.GammaCorrection = true;
					e.Graphics.FillRectangle(brush, rect);
				}
			}
			else
			{
				e.Graphics.Clear(this.buttonBackColor1.BackColor);
			}
			// The background is always drawn; the text needs a font and a selection in both
			// combos.
			if (this.textFont == null || this.comboIcon.SelectedIndex < 0 || this.comboName.SelectedIndex < 0)
			{
				return;
			}

			// When nobody is signed in, a placeholder user gives the sample a name to show.
			TwitterStatus.UserStatus user = param.authSetting.userStatus ?? new TwitterStatus.UserStatus() { Name = "TLBar", Screen_name = "TLBar" };
			FloatingText ft = new FloatingText();
			ft.ProfileName = user.Name;
			ft.UserName = user.Screen_name;
			ft.Text = "ここに発言が表示されます。";
			ft.Via = "TLBar";
			using (Bitmap image = CommonGraphics.drawFloatingTextImage(iconViewModes[this.comboIcon.SelectedIndex],
				CommonGraphics.getUserProfileImage(user.ProfileImageUrl), null,
				ft.GetMsg((MainForm.eNameViewMode)this.comboName.SelectedIndex, this.checkVia.Checked),
				this.textFont, this.buttonTextColor.BackColor, this.buttonBorderColor.BackColor))
			{
				// Centred vertically, 8 pixels from the left. With a 48-pixel strip and a 24-pixel
				// image, y = 12.
				e.Graphics.DrawImage(image, 8, (rect.Height - image.Height) / 2);
			}
		}
	}
}
