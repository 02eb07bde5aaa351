/*
 * Shows the shared tweet list from CommonData in a borderless, semi-transparent window as tall
 * owner-drawn rows, each with a profile icon, name, text and a "time via source" link. Load turns
 * on owner drawing, sets the renew flag so the first UpdateTweetList rebuilds from scratch, hides
 * every column but "tweet", then applies opacity, colors and the gradient background.
 * TweetListUpdate can be called from any thread and is marshalled onto the UI thread, where
 * UpdateTweetList adds new statuses at the top, refreshes marks on known ones and keeps one
 * LinkLabel per id. Hidden columns hold per-row data that the draw handler and the context-menu
 * actions read back by column key. Settings passed to SetDrawParameter are applied when Load runs
 * and are also handed on to detail windows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Diagnostics;
using Com.Evsator.Forms;

namespace TLBar {
	public class TweetListForm : Form {

		private System.ComponentModel.IContainer components = null;
		private BufferedListView listView1;

		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TweetListForm));
			this.listView1 = new BufferedListView();
			this.SuspendLayout();
			// 
			// listView1
			// 
			this.listView1.Location = new System.Drawing.Point(12, 12);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(121, 97);
			this.listView1.TabIndex = 0;
			this.listView1.UseCompatibleStateImageBehavior = false;
			// 
			// TweetListForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 263);
			this.Controls.Add(this.listView1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "TweetListForm";
			this.Text = "Form6";
			this.Load += new System.EventHandler(this.TweetListForm_Load);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Shared singleton: UpdateTweetList locks its TweetList and consumes its renew flag, and
		/// the detail action reads its cached profile images.
		/// </summary>
		private CommonData commonData = CommonData.Instance;

		/// <summary>
		/// Profile icons keyed by profile image URL; the list view gets this as its small image
		/// list in Load.
		/// </summary>
		private ImageList imageList1 = new ImageList();
		/// <summary>
		/// 52 wide leaves room for a 48-pixel icon drawn centred at x = (52 - 48) / 2 = 2; the
		/// height of the small image list also sets the row height, so 96 gives each row space for
		/// the name, text and link lines.
		/// </summary>
		private Size imageListSize = new Size(52, 96);

		/// <summary>
		/// Tweet id string to the LinkLabel placed on that row; the labels are child controls of
		/// the list view and are removed and disposed when the list is rebuilt.
		/// </summary>
		private Hashtable linkLabels = new Hashtable();

		// 透明度
		private int opacity = 75;

		// テキストフォント
		private Font textFont = new Font("MS UI Gothic", 10.25f, FontStyle.Bold);
		// テキスト色
		private Color textColor = Color.White;

		// 枠線の色
		private Color borderColor = Color.Blue;
		// グラデーション?
		private bool gradation = true;
		// デフォルトの背景色
		private Color backColor1 = Color.Black;
		/// <summary>
		/// Right-hand end of the horizontal gradient, and the solid fill beyond it while a resize
		/// is in progress.
		/// </summary>
		private Color backColor2 = Color.DarkBlue;

		public TweetListForm() {
			InitializeComponent();

			this.ControlBox = false;
			this.FormBorderStyle = FormBorderStyle.None;
			this.Width = 450;
			this.Height = Screen.PrimaryScreen.WorkingArea.Height;
			this.StartPosition = FormStartPosition.Manual;
			this.Location = new Point(0, 0);
			this.DoubleBuffered = true;
			this.Text = "ツイート一覧 - TLBar";

			this.formResizer = new FormDragResizer(this, FormDragResizer.ResizeDirection.All, 8,
				true, new Size(16, 16));
			this.formResizer.OnResizeBegin += this.formResizer_OnResizeBegin;
			this.formResizer.OnResizeEnd += this.formResizer_OnResizeEnd;
			this.formMover = new FormDragMover(this, 8, true, new Size(16, 16));

			// ListView.
			this.listView1.Left = 4;
			this.listView1.Top = 4;
			// A 4-pixel margin on every side: a 450-wide form gives a 442-wide list, and the
			// anchors keep that margin when the form is resized.
			this.listView1.Width = this.Width - 8;
			this.listView1.Height = this.Height - 8;
			this.listView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left |
				AnchorStyles.Right;
			// Column order is fixed: the draw handler treats index 2 ("tweet") as the only painted
			// column, while everything else looks columns up by key.
			this.listView1.View = View.Details;
			this.listView1.Columns.Add("image", "");
			this.listView1.Columns.Add("name", "名前");
			this.listView1.Columns.Add("tweet", "投稿");
			this.listView1.Columns.Add("datetime", "日時");
			this.listView1.Columns.Add("username", "ユーザ名");
			this.listView1.Columns.Add("source", "Source");
			this.listView1.Columns.Add("source_url", "Source(URL)");
			this.listView1.Columns.Add("mark", "　");
			this.listView1.Columns.Add("id", "ID");
			// Holds "1" for rows whose user matches the selected row and "0" otherwise;
			// SelectedIndexChanged sets it and painting reads it.
			this.listView1.Columns.Add("selected", "Selected");
			this.listView1.Columns.Add("profile_image_url", "Profile(URL)");
			this.listView1.MultiSelect = false;
			this.listView1.FullRowSelect = true;
			this.listView1.GridLines = false;
			this.listView1.Sorting = SortOrder.None;
			this.listView1.AllowColumnReorder = false;
			this.listView1.HeaderStyle = ColumnHeaderStyle.None;

			this.listView1.BackgroundImageTiled = true;

			var cms = new ContextMenuStrip();
			var closeList = new ToolStripMenuItem();
			closeList.Text = "ツイート一覧を閉じる(&Q)";
			closeList.Click += delegate(object sender, EventArgs e) { this.Close(); };
			cms.Items.Add(closeList);
			cms.Items.Add(new ToolStripSeparator());
			var openDetail = new ToolStripMenuItem();
			openDetail.Text = "ツイートを別ウィンドウで開く(&T)";
			// Acts on the first selected row only (break). The detail window goes 4 pixels right
			// of this form and level with the row: form top + list top + row top + 4.
			openDetail.Click += delegate(object sender, EventArgs e) {
				foreach(ListViewItem item in this.listView1.SelectedItems) {
					var form = new TweetDetailForm();
					form.SetFormPos(item.ListView.Parent.Bounds.Right + 4,
						item.ListView.Parent.Bounds.Top + item.ListView.Top + item.Bounds.Top + 4);
					form.SetDrawParameter(this.opacity, this.textFont, this.textColor,
						this.borderColor, this.gradation,
						this.backColor1, this.backColor2);
					form.SetTweetData(item.SubItems[this.listView1.Columns.IndexOfKey("name")].Text,
						item.SubItems[this.listView1.Columns.IndexOfKey("username")].Text,
						item.SubItems[this.listView1.Columns.IndexOfKey("datetime")].Text,
						item.SubItems[this.listView1.Columns.IndexOfKey("source")].Text,
						item.SubItems[this.listView1.Columns.IndexOfKey("source_url")].Text
						);
		            // The icon is set only when the image is already cached, and any exception is
		            // swallowed, so the window still opens without an icon.
		            try {
		                if (commonData.UserProfileImages.ContainsKey(
                            item.SubItems[this.listView1.Columns.IndexOfKey("profile_image_url")].Text)) {
		                    form.SetProfileImage(
							CommonGraphics.drawProfileImage(MainForm.eIconViewMode.Bigger, 48,
							CommonGraphics.getUserProfileImage(item.SubItems[this.listView1.Columns.IndexOfKey("profile_image_url")].Text), true));
			            }
		            } catch (Exception) { }
					form.SetDocumentText(item.SubItems[this.listView1.Columns.IndexOfKey("tweet")].Text);
					// Pumps the message loop until the detail form stops reporting IsBusy after
					// its text is set, so it is shown only once that work is done.
					while (form.IsBusy) {
						Application.DoEvents();
					}
					form.Show();

					break;
				}
			};
			cms.Items.Add(openDetail);
			var openTweetInBrowser = new ToolStripMenuItem();
			openTweetInBrowser.Text = "ツイートをブラウザで開く(&B)";
			openTweetInBrowser.Click += delegate(object sender, EventArgs e) {
				foreach(ListViewItem item in this.listView1.SelectedItems) {
					// A retweet's user name is "original(RT:retweeter)"; the address takes the
					// original poster, whose post the ID is.
					Process.Start("https://twitter.com/" + 
						item.SubItems[this.listView1.Columns.IndexOfKey("username")].Text.Split('(')[0] + "/status/" + 
						item.SubItems[this.listView1.Columns.IndexOfKey("id")].Text);
					break;
				}
			};
			cms.Items.Add(openTweetInBrowser);
			var openHomeInBrowser = new ToolStripMenuItem();
			openHomeInBrowser.Text = "ホームをブラウザで開く(&B)";
			// Opens the poster's home page, using the same "(" split so a retweet row uses the
			// original poster's screen name.
			openHomeInBrowser.Click += delegate(object sender, EventArgs e) {
				foreach(ListViewItem item in this.listView1.SelectedItems) {
					Process.Start("https://twitter.com/" +
						item.SubItems[this.listView1.Columns.IndexOfKey("username")].Text.Split('(')[0]);
					break;
				}
			};
			cms.Items.Add(openHomeInBrowser);
			this.listView1.ContextMenuStrip = cms;

			// イベントハンドラ.
			this.listView1.SelectedIndexChanged += new EventHandler(listView1_SelectedIndexChanged);
			this.SizeChanged += new EventHandler(TweetListForm_SizeChanged);
			// Mouse presses and moves over the list are passed to the form's own handlers, so they
			// act as if they were made on the form itself.
			this.listView1.MouseDown += new MouseEventHandler((sender, e) => this.OnMouseDown(e));
			this.listView1.MouseMove += new MouseEventHandler((sender, e) => this.OnMouseMove(e));
		}

		/// <summary>
		/// Makes a 1-pixel-tall bitmap as wide as the working area. The gradient spans only the
		/// list's current width and the rest is painted solid backColor2, so while the form widens
		/// the tiled background shows the end color instead of restarting the gradient.
		/// </summary>
		private void formResizer_OnResizeBegin() {
			if(this.gradation == false) return;

			var rect = Screen.PrimaryScreen.WorkingArea;
			var bitmap = new Bitmap(rect.Width, 1);
			var graphic = Graphics.FromImage(bitmap);
			var brush = new LinearGradientBrush(new Rectangle(0, 0,
				this.listView1.ClientRectangle.Width, bitmap.Height),
				this.backColor1, this.backColor2,
				LinearGradientMode.Horizontal);
			brush.GammaCorrection = true;
			graphic.FillRectangle(brush, this.listView1.ClientRectangle);
			using(var brushEnd = new SolidBrush(this.backColor2)) {
				graphic.FillRectangle(brushEnd,
					new Rectangle(this.listView1.ClientRectangle.Right, 0,
					bitmap.Width - this.listView1.ClientRectangle.Width, 1));
			}
			brush.Dispose();
			graphic.Dispose();

			// The old image is disposed only after the new one is assigned, so the list never
			// holds a disposed bitmap.
			var bitmapOld = this.listView1.BackgroundImage;
			this.listView1.Visible = false;
			this.listView1.BeginUpdate();
			this.listView1.BackgroundImage = bitmap;
			this.listView1.EndUpdate();
			this.listView1.Visible = true;
			if(bitmapOld != null) bitmapOld.Dispose();
		}

		/// <summary>
		/// Once resizing ends, the gradient is rebuilt to fit the list's new width.
		/// </summary>
		void formResizer_OnResizeEnd() {
			this.listView1.Visible = false;
			this.backgroundImageRenew();
			this.listView1.Visible = true;
		}

		private FormDragResizer formResizer;

		private FormDragMover formMover;

		/// <summary>
		/// Every other column is zero width, so the tweet column fills the whole client width and
		/// each row's drawing area follows the window.
		/// </summary>
		private void TweetListForm_SizeChanged(object sender, EventArgs e) {
			// ListView.
			this.listView1.Columns["tweet"].Width = this.listView1.ClientSize.Width;
		}

		/// <summary>
		/// Order matters: owner drawing and the image list must exist before rows are added, and
		/// setting the renew flag makes this first update a full rebuild.
		/// </summary>
		private void TweetListForm_Load(object sender, EventArgs e) {
			// Owner draw.
			this.listView1.OwnerDraw = true;
			this.listView1.DrawSubItem += new DrawListViewSubItemEventHandler(listView1_DrawSubItem);
			this.listView1.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(listView1_DrawColumnHeader);

			this.imageList1.ImageSize = this.imageListSize;
			this.listView1.SmallImageList = this.imageList1;

			// ツイート一覧取得.
			commonData.IsTweetListRenewToTweetListForm = true;
			this.UpdateTweetList();

			// リストビュー幅指定.
			this.listView1.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
			this.listView1.Columns["image"].Width = 0;
			this.listView1.Columns["name"].Width = 0;
			this.listView1.Columns["datetime"].Width = 0;
			this.listView1.Columns["username"].Width = 0;
			this.listView1.Columns["source"].Width = 0;
			this.listView1.Columns["source_url"].Width = 0;
			this.listView1.Columns["mark"].Width = 0;
			this.listView1.Columns["id"].Width = 0;
			this.listView1.Columns["selected"].Width = 0;
			this.listView1.Columns["profile_image_url"].Width = 0;
			this.listView1.Columns["tweet"].Width = this.listView1.ClientSize.Width;

			Opacity = this.opacity / 100f;
			if(this.gradation) {
				// Solid color under the gradient, the per-channel average of the two ends: Black
				// (0,0,0) and DarkBlue (0,0,139) give (0,0,69) by integer division.
				this.BackColor = Color.FromArgb(
					(this.backColor1.R + this.backColor2.R) / 2,
					(this.backColor1.G + this.backColor2.G) / 2,
					(this.backColor1.B + this.backColor2.B) / 2);
				this.listView1.BackColor = this.BackColor;
			} else {
				this.BackColor = this.backColor1;
				this.listView1.BackColor = this.BackColor;
			}
			this.listView1.ForeColor = this.textColor;

			this.listView1.Visible = false;
			this.backgroundImageRenew();
			this.listView1.Visible = true;
		}

		/// <summary>
		/// Draws the gradient across the list's full width into a 1-pixel-tall bitmap; tiling
		/// repeats it down every row. With gradation off it returns early and the solid color set
		/// in Load stays.
		/// </summary>
		private void backgroundImageRenew() {
			if(this.gradation == false) return;

			var bitmap = new Bitmap(listView1.Width, 1);
			var graphic = Graphics.FromImage(bitmap);
			var brush = new LinearGradientBrush(
				new Rectangle(0, 0, bitmap.Width, bitmap.Height),
				this.backColor1, this.backColor2, LinearGradientMode.Horizontal);
			brush.GammaCorrection = true;
			graphic.FillRectangle(brush, this.listView1.ClientRectangle);
			brush.Dispose();
			graphic.Dispose();

			var bitmapOld = this.listView1.BackgroundImage;
			this.listView1.BeginUpdate();
			this.listView1.BackgroundImage = bitmap;
			this.listView1.BackgroundImageTiled = true;
			this.listView1.EndUpdate();
			if(bitmapOld != null) bitmapOld.Dispose();
		}

		#region ListView Event

		/// <summary>
		/// Headers are hidden, but with OwnerDraw on they still need a handler; this one falls back
		/// to default drawing.
		/// </summary>
		private void listView1_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e) {
			e.DrawDefault = true;
		}

		/// <summary>
		/// Only column 2 is painted; other columns draw nothing because DrawDefault is never set.
		/// The layers go in order: user-selection tint, focus frame, icon, name and text, mark dot,
		/// link label placement, then hiding labels of rows that are off screen.
		/// </summary>
		private void listView1_DrawSubItem(object sender, DrawListViewSubItemEventArgs e) {
			// Mono hands every row the same Graphics, so the clip set below for the text is put
			// back at the end; otherwise it would hide the next row's icon and highlight.
			Region clip = e.Graphics.Clip;
			// Every row by the same user as the selected row gets a 64-alpha highlight fill, inset
			// 2 pixels from the left and top, with width and height reduced by 6.
			if(e.Item.SubItems[this.listView1.Columns.IndexOfKey("selected")].Text == "1" &&
				e.ColumnIndex == 2) {
				int adjust = 0;
				using(var fill = new SolidBrush(Color.FromArgb(64, SystemColors.Highlight))) {
					e.Graphics.FillRectangle(fill,
						e.Bounds.Left + 2 + adjust, e.Bounds.Top + 2 + adjust,
						e.Bounds.Width + 0 - 6 - adjust * 2, e.Bounds.Height - 6 - adjust * 2);
				}
			}

			// フォーカスを受けているので二重割りで四角を描画.
			if((e.ItemState & ListViewItemStates.Selected) == ListViewItemStates.Selected &&
				e.ColumnIndex == 2) {
				// Two rectangles, each one pixel further in (the second at left + 3 with width -
				// 8), which make a 2-pixel frame around the selected row.
				for(int i = 0; i < 2; i++) {
					e.Graphics.DrawRectangle(SystemPens.Highlight,
						e.Bounds.Left + 2 + i, e.Bounds.Top + 2 + i,
						e.Bounds.Width + 0 - 6 - i * 2, e.Bounds.Height - 6 - i * 2);
				}
			}

			if(e.ColumnIndex == 2) {
				// アイコン.
				try {
					// A row whose URL has no icon gets ImageIndex -1, so the indexer throws; the
					// catch lets the row paint without an icon.
					e.Graphics.DrawImage(e.Item.ImageList.Images[e.Item.ImageIndex],
						e.Bounds.X + 4, e.Bounds.Y + 4);
				} catch(Exception) { }
			}

			if(e.ColumnIndex == 2) {
				// ブラシ.
				var brush = new SolidBrush(e.Item.ForeColor);

				var rect = e.Bounds;
				// The text area starts to the right of the 52-pixel image: bounds 442 wide give X
				// + 56 and width 442 - 8 - 52 = 382, and the height is reduced by 10.
				var rectText = new Rectangle(rect.X + 4 + e.Item.ImageList.ImageSize.Width,
					e.Bounds.Y + 6, e.Bounds.Width + 0 - 8 - e.Item.ImageList.ImageSize.Width,
					e.Bounds.Height - 10);

				var name = e.Item.SubItems[this.listView1.Columns.IndexOfKey("name")].Text;
				var text = e.Item.SubItems[this.listView1.Columns.IndexOfKey("tweet")].Text;
				var username = e.Item.SubItems[this.listView1.Columns.IndexOfKey("username")].Text;
				var id = e.Item.SubItems[this.listView1.Columns.IndexOfKey("id")].Text;

				// 描画.
				var rectName = new Rectangle(rectText.X, rectText.Y,
					rectText.Width, e.Item.Font.Height);
				var rectSource = new Rectangle(rectText.X, rectText.Bottom -
					(e.Item.Font.Height + 2) - 4, rectText.Width - 2, e.Item.Font.Height + 2);
				var rectContext = new Rectangle(rectText.X, rectName.Bottom + 4,
					rectText.Width, rectSource.Top - 2 - (rectName.Bottom + 4));

				e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
				var itemname = name + " (" + username + ")";
				var fontHeavy = new Font(e.Item.Font, FontStyle.Bold);
				// Each SetClip limits its string to its own rectangle, so long names or text are
				// cut off instead of running into the next area.
				e.Graphics.SetClip(rectName);
				e.Graphics.DrawString(itemname, fontHeavy, brush, rectName);
				var fontRegular = new Font(e.Item.Font, FontStyle.Regular);
				e.Graphics.SetClip(rectContext);
				e.Graphics.DrawString(text, fontRegular, brush, rectContext);

				// The mark is "未" for unread and "削" for erasable, so this cyan dot, 10x10 and 4
				// pixels in from the top-right corner, appears only on read tweets that cannot be
				// erased.
				if(e.Item.SubItems[this.listView1.Columns.IndexOfKey("mark")].Text != "未" &&
					e.Item.SubItems[this.listView1.Columns.IndexOfKey("mark")].Text != "削") {
					// 新着で無いか消されていない場合.
					var colorBegin = Color.Cyan;
					var colorEnd = Color.Black;
					var rectMark = new Rectangle(rectText.Right - 10 - 4, rectText.Y, 10, 10);
					var gradeOther = new LinearGradientBrush(rectMark, colorBegin,
						colorEnd, LinearGradientMode.ForwardDiagonal);
					e.Graphics.SetClip(rectMark);
					e.Graphics.FillEllipse(gradeOther, rectMark);
					gradeOther.Dispose();
				}

				// リンク.
				if(linkLabels.ContainsKey(id)) {
					// ツイートのリンクラベルを上書き.
					var labelLink = (LinkLabel)linkLabels[id];
					labelLink.Location = rectSource.Location;
					labelLink.Size = rectSource.Size;
					if(e.Item.SubItems[this.listView1.Columns.IndexOfKey("selected")].Text == "1") {
						labelLink.BackColor = Color.FromArgb(64, SystemColors.Highlight);
					} else {
						labelLink.BackColor = Color.Transparent;
					}
					labelLink.Visible = true;
				}
				// 表示範囲外.
				if(listView1.TopItem == e.Item) {
					lock(this.listView1.Items) {
						foreach(ListViewItem itemNotVisible in this.listView1.Items) {
							if(itemNotVisible.Bounds.Bottom > this.listView1.ClientRectangle.Top &&
								itemNotVisible.Bounds.Top < this.listView1.ClientRectangle.Bottom) {
								continue;
							}
							if(linkLabels.ContainsKey(itemNotVisible.SubItems[this.listView1.Columns.IndexOfKey("id")].Text)) {
								var labelLink = (LinkLabel)linkLabels[itemNotVisible.SubItems[this.listView1.Columns.IndexOfKey("id")].Text];
								labelLink.Left = 0;
								labelLink.Top = 0;
								labelLink.BackColor = Color.Transparent;
								labelLink.Visible = false;
							}
						}
					}
				}
				brush.Dispose();
				fontHeavy.Dispose();
				fontRegular.Dispose();
			}
			e.Graphics.Clip = clip;
			clip.Dispose();
		}

		/// <summary>
		/// Marks every row whose username equals the selected row's with "1" and all others with
		/// "0". With no selection the loop does nothing and the old flags stay. A retweet row
		/// matches only the exact "name(RT:name)" string.
		/// </summary>
		private void listView1_SelectedIndexChanged(object sender, EventArgs e) {
			// 選択状態を返す.
			int iColUsername = this.listView1.Columns.IndexOfKey("username");
			int iColSelected = this.listView1.Columns.IndexOfKey("selected");
			foreach(ListViewItem item in this.listView1.SelectedItems) {
				// 選択されたユーザ名と一致する.
				var username = item.SubItems[iColUsername].Text;
				for(int i = 0; i < this.listView1.Items.Count; i++) {
					var usernameinner = this.listView1.Items[i].SubItems[iColUsername].Text;
					if(username == usernameinner)
						this.listView1.Items[i].SubItems[iColSelected].Text = "1";
					else
						this.listView1.Items[i].SubItems[iColSelected].Text = "0";
				}
				break;
			}
		}

		#endregion

		private delegate void UpdateListViewCallback();
		/// <summary>
		/// Invoke runs the update on the UI thread and blocks the caller until it finishes; on the
		/// UI thread it runs directly.
		/// </summary>
		private void UpdateListView() {
			if(this.InvokeRequired) {
				UpdateListViewCallback callback = new UpdateListViewCallback(UpdateTweetList);
				this.Invoke(callback);
			} else {
				UpdateTweetList();
			}
		}

		/// <summary>
		/// ツイート一覧の同期
		/// </summary>
		private void UpdateTweetList() {
			// 先頭の行を取得.
			var itemFirst = this.listView1.TopItem;

			this.listView1.BeginUpdate();
			lock(commonData.TweetList) {
				// このフォームで有効な情報の更新だったら消す.
				if(commonData.IsTweetListRenewToTweetListForm) {
					foreach(LinkLabel link in this.linkLabels.Values) {
						this.listView1.Controls.Remove(link);
						link.Dispose();
					}
					this.linkLabels.Clear();
					this.listView1.Items.Clear();
					itemFirst = null;
					commonData.IsTweetListRenewToTweetListForm = false;
				}

				foreach(Tweet tweet in commonData.TweetList) {
					string id, name, username, text, imageurl, via;
					DateTime datetime;
					string datetime_string;
					string source, source_url;

					// For a retweet the fields come from the original status and the retweeter is
					// appended, e.g. "alice(RT:bob)".
					if(tweet.Status.RetweetedStatus == null) {
						id = tweet.Status.TweetedStatus.ID;
						name = tweet.Status.TweetedStatus.User.Name;
						username = tweet.Status.TweetedStatus.User.Screen_name;
						text = tweet.Status.TweetedStatus.Text;
						imageurl = tweet.Status.TweetedStatus.User.ProfileImageUrl;
						via = tweet.Status.TweetedStatus.Via;
						datetime = tweet.Status.TweetedStatus.Created_at;
						datetime_string = datetime.ToString("HH:mm:ss");
						// Strips every tag from the source markup, so '<a href="u">App</a>'
						// becomes "App", and source_url takes "u"; without an anchor the URL is
						// empty.
						source = new Regex("<.*?>", RegexOptions.Singleline).Replace(tweet.Status.TweetedStatus.Source, "");
						source_url = new Regex("<a href=\"(?<url>.*?)\".*?>(?<text>.*?)</a>",
							RegexOptions.Singleline | RegexOptions.IgnoreCase)
							.Match(tweet.Status.TweetedStatus.Source).Groups["url"].Value;
					} else {
						id = tweet.Status.RetweetedStatus.ID;
						name = tweet.Status.RetweetedStatus.User.Name + "(RT:" +
							tweet.Status.TweetedStatus.User.Name + ")";
						username = tweet.Status.RetweetedStatus.User.Screen_name + "(RT:" +
							tweet.Status.TweetedStatus.User.Screen_name + ")";
						text = tweet.Status.RetweetedStatus.Text;
						imageurl = tweet.Status.RetweetedStatus.User.ProfileImageUrl;
						via = tweet.Status.RetweetedStatus.Via;
						datetime = tweet.Status.RetweetedStatus.Created_at;
						datetime_string = datetime.ToString("HH:mm:ss");
						source = new Regex("<.*?>", RegexOptions.Singleline).Replace(tweet.Status.RetweetedStatus.Source, "");
						source_url = new Regex("<a href=\"(?<url>.*?)\".*?>(?<text>.*?)</a>",
							RegexOptions.Singleline | RegexOptions.IgnoreCase)
							.Match(tweet.Status.RetweetedStatus.Source).Groups["url"].Value;
					}

					// 同じアイテムを検索する.
					ListViewItem item = null;
					// A row already present is found by its id text among all subitems; it only
					// gets its mark refreshed and its other fields stay as first added.
					if(this.listView1.Items.Count > 0) {
						item = this.listView1.FindItemWithText(id, true, 0, true);
					}
					if(item != null) {
						// マークを書き換える.
						item.SubItems[this.listView1.Columns.IndexOfKey("mark")].Text =
							tweet.NotYetRead ? "未" : (tweet.CanErase ? "削" : "　");
					} else {
						// アイテムを作って追加する.
						var itemToAdd = new string[] {
							"",
							name,
							text,
							datetime_string,
							username,
							source,
							source_url,
							tweet.NotYetRead ? "未" : (tweet.CanErase ? "削" : "　"),
							id,
							"0",
							imageurl
						};
						// Each URL's icon is rendered once and only if it is already cached.
						// Otherwise IndexOfKey returns -1 and the row has no icon, and later
						// updates do not add one because existing rows only get their mark
						// changed.
						if(!this.imageList1.Images.ContainsKey(imageurl) &&
							commonData.UserProfileImages.ContainsKey(imageurl)) {
							// 読み込んでいない場合に読み込む.
							var bitmap = new Bitmap(imageListSize.Width, imageListSize.Height);
							var graphics = Graphics.FromImage(bitmap);
							graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
							using(var profileImage = CommonGraphics.drawProfileImage(MainForm.eIconViewMode.Bigger, 48,
								CommonGraphics.getUserProfileImage(imageurl), true)) {
								graphics.DrawImage(profileImage, (imageListSize.Width - 48) / 2, 2);
							}
							graphics.Dispose();
							this.imageList1.Images.Add(imageurl, bitmap);
						}
						var itemNew = new ListViewItem(itemToAdd, this.imageList1.Images.IndexOfKey(imageurl));
						// Each new row goes to index 0, so the last new tweet in TweetList ends up
						// at the top.
						if(this.listView1.Items.Count == 0) {
							this.listView1.Items.Add(itemNew);
						} else {
							// それ以外は上に足す.
							this.listView1.Items.Insert(0, itemNew);
						}

						// ツイートのリンクラベルの準備.
						var label = new LinkLabel();
						label.AutoSize = false;
						// "12:34:56 via App": the link begins after the 13 characters of "HH:mm:ss
						// via ", so only the source name is clickable.
						label.Text = datetime_string + " via " + itemNew.SubItems[this.listView1.Columns.IndexOfKey("source")].Text;
						label.Links.Add(13, label.Text.Length - 13, itemNew.SubItems[this.listView1.Columns.IndexOfKey("source_url")].Text);
						label.BackColor = Color.Transparent;
						label.LinkColor = Color.FromArgb(192, this.textColor);
						label.VisitedLinkColor = label.LinkColor;
						label.ForeColor = label.LinkColor;
						label.LinkBehavior = LinkBehavior.HoverUnderline;
						label.LinkClicked += new LinkLabelLinkClickedEventHandler((sender, e) => {
							// リンクをクリックした.
							string linkString = e.Link.LinkData as string;
							Uri linkUri;
							// Only absolute http or https URLs are opened; an empty source_url
							// fails TryCreate and the click does nothing.
							if(linkString != null && Uri.TryCreate(linkString, UriKind.Absolute, out linkUri) &&
								(linkUri.Scheme == Uri.UriSchemeHttp || linkUri.Scheme == Uri.UriSchemeHttps)) { Process.Start(linkString); }
						});
						this.listView1.Controls.Add(label);

						// リンクの管理.
						this.linkLabels.Add(id, label);
					}
				}
			} // lock(TweetList.)
			// Put back after the inserts so the user's scroll position does not jump.
			if(itemFirst != null) {
				this.listView1.TopItem = itemFirst;
			}
			this.listView1.EndUpdate();
		} // private void UpdateTweetList() {

		/// <summary>
		/// Has the EventHandler signature so it can be subscribed to an event raised from any
		/// thread.
		/// </summary>
		public void TweetListUpdate(object sender, EventArgs e) {
			UpdateListView();
		}

		/// <summary>
		/// 描画パラメータを設定する
		/// </summary>
		public void SetDrawParameter(int opacity, Font textFont, Color textColor, Color borderColor, bool gradation, Color backColor1, Color backColor2) {
			this.opacity = opacity;
			this.textFont = textFont;
			this.textColor = textColor;
			this.borderColor = borderColor;
			this.gradation = gradation;
			this.backColor1 = backColor1;
			this.backColor2 = backColor2;
		}
	}
}
