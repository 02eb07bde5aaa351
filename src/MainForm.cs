/*
 * Runs a borderless bar that scrolls timeline posts from right to left like a ticker. Reload
 * fetches posts into the shared TweetList: once on the UI thread at start, and later from a
 * threading timer. createLabel turns the next unread entry into a rendered FloatingText in the
 * shared FloatingTexts list. The background Perform loop moves those texts each frame, drops the
 * ones that have left, and asks the UI thread to repaint, where Draw paints them. A one-second
 * timer recounts unread posts for the corner counter. The two lists are used from the UI, timer
 * and scroll threads and are mostly accessed under their own locks; tweetListUpdate is raised
 * whenever they change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Com.Evsator;
using Com.Evsator.Forms;
using TLBar.Twitter;

namespace TLBar
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Shared with the setting dialog and the post form, which are handed this same instance.
        /// </summary>
        private TwitterApi twitterApi = new TwitterApi();

        /// <summary>
        /// Singleton holding the post list and the on-screen texts. Each list also serves as its
        /// own lock object, and the scroll thread, both timer threads and the UI thread all use
        /// them.
        /// </summary>
        private CommonData commonData = CommonData.Instance;

        /// <summary>
        /// Seconds between timed reloads; reloadTimerStart multiplies it by 1000, so 60 gives a
        /// period of 60000 ms.
        /// </summary>
        private int reloadPeriod = 60;
        /// <summary>
        /// Number of posts asked for on each fetch in Reload.
        /// </summary>
        private int reloadCount = 20;
        /// <summary>
        /// How many of the newest list entries createLabel replays when repeat mode is on and
        /// nothing unread is left.
        /// </summary>
        private int repeatCount = 5;

        /// <summary>
        /// Percent. It is divided by 100 when applied, so 75 becomes an Opacity of 0.75.
        /// </summary>
        private int opacity = 75;
        private bool topMost = true;
        private Font textFont = new Font("MS UI Gothic", 20.25f, FontStyle.Bold);
        private Color textColor = Color.White;
        private Color borderColor = Color.Blue;
        private bool gradation = true;
        private Color backColor1 = Color.Black;
        private Color backColor2 = Color.DarkBlue;

        /// <summary>
        /// Perform reads the frame rate and the per-frame pixel step on every pass, so a change
        /// takes effect on the next frame. At 60 fps and 1 pixel, text moves 60 pixels a second.
        /// </summary>
        private int fps = 60;
        private double scrollDistance = 1;

        /// <summary>
        /// List to fetch in List mode; Reload falls back to the home timeline while this is empty.
        /// </summary>
        private string filterListId = "";

        public enum eFilterMode { Home, List };

        /// <summary>
        /// Null while the list window is closed; its FormClosed handler disposes the form and
        /// resets this field.
        /// </summary>
        private TweetListForm tweetlistForm;

        private SimplePostForm postForm;

        /// <summary>
        /// Written by updateNotYetRead on the one-second timer thread and read by Draw on the UI
        /// thread.
        /// </summary>
        private int notYetReadCount = 0;

        /// <summary>
        /// True from the moment Perform asks for a repaint until OnPaint has drawn it. While it is
        /// true, Perform skips the whole frame, so texts only move after the previous frame has
        /// been painted.
        /// </summary>
        private bool updateInvalide = false;

        /// <summary>
        /// When on, createLabel replays recent posts as translucent texts once no unread entry is
        /// left.
        /// </summary>
        private bool repeatMode;

        /// <summary>
        /// Decides whether Draw shows the unread counter in the bottom right corner.
        /// </summary>
        private bool notYetReadVisible;

        /// <summary>
        /// Chooses between a home timeline fetch and a list fetch in Reload; stored in settings as
        /// an int.
        /// </summary>
        private eFilterMode filterMode;

        public enum eIconViewMode
        {
            Auto = 0,
            Bigger = 10,
            Normal = 11,
            Mini = 12,
            None = -1
        };

        public enum eNameViewMode
        {
            ProfileName = 0,
            UserName = 1,
            ProfileAndUserName,
            UserAndProfileName,
            NoneDisplay
        };

        private eIconViewMode iconViewMode;

        private eNameViewMode nameViewMode;

        private bool viaViewMode;

        /// <summary>
        /// Toggled by left clicks inside the bar and read by the scroll thread every frame. While
        /// true, positions stay frozen but repaints continue.
        /// </summary>
        private bool scrollPause;

        /// <summary>
        /// Kept in fields for the life of the form. Both helpers get the same 8-pixel value that
        /// MainForm_MouseDown leaves out of its pause-toggle area.
        /// </summary>
        private FormDragResizer formResizer;
        private FormDragMover formMover;


        /// <summary>
        /// Order matters: InitializeSetting fills the fields that InitializeForm then applies, such
        /// as opacity and TopMost. closeDelegate is what MainForm_FormClosing posts back through
        /// BeginInvoke to try closing again.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            InitializeSetting();
            InitializeForm();
            closeDelegate = new CloseDelegate(this.Close);
        }

        /// <summary>
        /// Used only to send one message to the tooltip's window handle in MainForm_Load.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hwnd, uint msg, int wParam, int lParam);

        /// <summary>
        /// Start-up work that needs a window, in this order: authorization, the first fetch, both
        /// timers, the scroll thread, then the post form and its handlers.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            // Mono's ToolTip has no Handle member, so InvokeMember throws MissingMethodException
            // there; the tooltip then keeps its default width and the start goes on.
            try
            {
                object hwnd = typeof(ToolTip).InvokeMember("Handle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance, null, toolTip1, null);
                IntPtr ptr = (IntPtr)hwnd;
                SendMessage(ptr, 0x0418, 0, 400);
            }
            catch {
            }

            Properties.Settings s = Properties.Settings.Default;
            // With no stored access token, the authorization flow runs first. If it fails, the
            // method returns before any fetch, timer, scroll thread or post form is started, which
            // leaves an empty, static bar.
            if (string.IsNullOrEmpty((string)s["AccessToken"]))
            {
                if (twitterApi.AuthSetting() == false)
                {
                    return;
                }
            }
            // Passes the signed-in user's profile image URL to CommonGraphics.readProfileImage;
            // any exception here is swallowed and start-up goes on.
            try
            {
                TwitterStatus.UserStatus userStatus = twitterApi.GetAuthUserStatus();
                CommonGraphics.readProfileImage(userStatus.ProfileImageUrl);
            }
            catch {
            }
            // The first fetch runs synchronously on the UI thread, so the list has entries before
            // the scroll thread starts. Later timed reloads run on the timer's thread.
            Reload();
            reloadTimerStart();
            updateNotYetReadTimerStart();

            // A background thread does not keep the process alive by itself. Closing still waits
            // for it in MainForm_FormClosing.
            performThread = new Thread(new ThreadStart(this.Perform));
            performThread.IsBackground = true;
            performThread.Start();

            // Created here and made owned by the bar. MainForm_DoubleClick creates one itself only
            // when this line was never reached.
            simplePostForm = new SimplePostForm(twitterApi);
            this.AddOwnedForm(simplePostForm);
            // The small post form stays at the top right corner of the bar and follows it when the
            // bar is moved or resized. The bar has no border, so its client area starts at its
            // Location; Mono's PointToScreen still gives the old place while Move and Resize run.
            this.FormClosing += (object o, FormClosingEventArgs args) =>
            {
                simplePostForm.Close();
            };
            this.Move += (object o, EventArgs args) =>
            {
                simplePostForm.Location = new Point(Right - simplePostForm.Width, Top);
            };
 			this.Resize += (object o, EventArgs args) =>
            {
                simplePostForm.AutoResize(ClientRectangle);
                simplePostForm.Location = new Point(Right - simplePostForm.Width, Top);
            };
        }

        /// <summary>
        /// Shows a welcome tooltip for 5000 ms, titled with the assembly name and version.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            toolTip1.ToolTipIcon = ToolTipIcon.None;
            toolTip1.ToolTipTitle = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + " " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // The working area's right and bottom edges are passed as coordinates relative to this
            // form.
            toolTip1.Show("TLBarのご利用ありがとうございます。", this, Screen.GetWorkingArea(this).Right, Screen.GetWorkingArea(this).Bottom, 5000);
        }

        /// <summary>
        /// Closes in up to three passes. Any pass that must wait cancels the close and posts Close
        /// again through BeginInvoke. The first pass lets an open list window close. The next stops
        /// the reload timer and the scroll thread. Only a pass that finds both gone saves the place
        /// and size and lets the close go ahead.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (tweetlistForm != null && !tweetlistForm.IsDisposed)
            {
                tweetlistForm.Close();
                Thread.Sleep(1);
                this.BeginInvoke(closeDelegate);
                e.Cancel = true;
                return;
            }

            if (reloadTimer != null)
            {
                reloadTimerStop();
            }

            if (performThread!=null && performThread.IsAlive)
            {
                // Perform's outer loop, and the inner loops in Perform and Draw, poll this
                // volatile flag.
                StopPerformThread = true;
                // DoEvents keeps messages flowing while waiting, because the scroll thread may be
                // waiting for the UI thread.
                while (performThread.IsAlive)
                {
                    Application.DoEvents();
                }
                this.BeginInvoke(closeDelegate);
                e.Cancel = true;
                return;
            }

            // Reached only after the list window is gone and the scroll thread has ended. The bar
            // has no border, so the client size saved here equals the Size that InitializeForm
            // restores from it.
            Properties.Settings s = Properties.Settings.Default;
            s.LastLocation = this.Location;
            s.LastClientSize = this.ClientSize;
            s.Save();
            e.Cancel = false;
        }

        /// <summary>
        /// Raised after the post list or the texts change, from whichever thread made the change:
        /// the UI, timer or scroll thread. Handlers therefore run on that thread.
        /// </summary>
        public event System.EventHandler tweetListUpdate;

        private delegate void CloseDelegate();

        private CloseDelegate closeDelegate;

        /// <summary>
        /// Set by MainForm_FormClosing to end Perform. It is volatile so the scroll thread sees the
        /// change without taking a lock.
        /// </summary>
        private volatile bool StopPerformThread = false;
        private Thread performThread;

        /// <summary>
        /// Scroll loop run on the background thread started in MainForm_Load. Each pass waits for
        /// the next frame, moves every floating text left by scrollDistance pixels, adds a new text
        /// once the last one has cleared the right edge by the margin, and drops texts that have
        /// left on the left side. It runs until StopPerformThread is set, which
        /// MainForm_FormClosing does and then waits for.
        /// </summary>
        private void Perform()
        {
            // The FPS timer starts at the current rate; the loop below pushes any later change of
            // fps into it.
            FPSTimer timer = new FPSTimer(fps);
            double backupScrollDistance = 1.0d;
            // Starting margin taken from the font size, for example (int)20.25 * 2 = 40. Every
            // unpaused frame recomputes it from the font's line height.
            int mergin = (int)textFont.Size * 2;
            bool newTweet = false;
            StopPerformThread = false;
            Thread.Sleep(100);
            while (!StopPerformThread)
            {
                // No Application.DoEvents here: this thread owns no window, and under Mono all
                // windows share one X connection, so it could take the UI thread's X events and
                // leave the UI thread waiting for good (seen with the font dialog).
                if (timer.GetFps() != fps)
                {
                    timer.FPS = fps;
                }
                // The move step for a frame is taken from this copy, which is refreshed once at
                // the top of each pass.
                if (backupScrollDistance != scrollDistance)
                {
                    backupScrollDistance = scrollDistance;
                }
                timer.WaitNextFrame();
                // While the previous repaint is still pending (see updateInvalide), the frame is
                // skipped entirely, including the FPS count.
                if (updateInvalide == false)
                {
                    // While paused, positions stay as they are but the form is still invalidated
                    // each frame so the "[PAUSE]" mark and the unread count keep being drawn.
                    // The repaint is asked for on the UI thread: under Mono, Invalidate changes the
                    // window's invalid region without a lock while the UI thread paints with it,
                    // which ended the program or stopped the bar's repaints for good.
                    if (scrollPause == true)
                    {
                        this.BeginInvoke(new MethodInvoker(this.Invalidate));
                        continue;
                    }

                    // The cast applies to GetHeight before the doubling: a height of 27.6 gives 27
                    // * 2 = 54 pixels between texts. createLabel and both re-layout passes use the
                    // same formula.
                    mergin = (int)textFont.GetHeight() * 2;

                    // An empty list is filled first. If createLabel finds nothing to show, the
                    // frame is skipped. The UI thread may still empty the list at any time (a
                    // change of list), so the last and first texts are read under its lock, and
                    // an empty list gives a default text with Left and Width 0.
                    if (commonData.FloatingTexts.Count() == 0)
                    {
                        createLabel();
                        if (commonData.FloatingTexts.Count() == 0)
                        {
                            continue;
                        }
                    }

                    FloatingText last;
                    lock (commonData.FloatingTexts)
                    {
                        last = commonData.FloatingTexts.LastOrDefault();
                    }
                    // A new text is made once the last one has come fully inside with the margin
                    // to spare. With Width 1920, margin 54 and last.Right 1860, 1914 < 1920, so
                    // createLabel runs. If createLabel adds nothing, the same check repeats on the
                    // next frame.
                    if (last.Right+mergin < this.Width)
                    {
                        createLabel();
                    }

                    try
                    {
                        lock (commonData.FloatingTexts)
                        {
                            // A first text that starts beyond the right edge is pulled back to
                            // start exactly at it, so it comes in at once instead of waiting off
                            // screen.
                            if (this.Width < commonData.FloatingTexts.FirstOrDefault().Left)
                            {
                                FloatingText first = commonData.FloatingTexts[0];
                                first.Left = this.Width;
                                commonData.FloatingTexts[0] = first;
                            }
                        }
                        lock (commonData.FloatingTexts)
                        {
                            // Each text is read, moved left by the step and stored back at its
                            // index. Storing it back is what keeps the change in the list.
                            for (int i = 0; i < commonData.FloatingTexts.Count(); i++)
                            {
                                FloatingText ft = commonData.FloatingTexts[i];
                                ft.Left = ft.Left - backupScrollDistance;
                                commonData.FloatingTexts[i] = ft;
                            }
                        }
                        lock (commonData.FloatingTexts)
                        {
                            // Walks from the end, so removing an element does not shift the ones
                            // still to visit. A text counts as gone once its right edge plus the
                            // margin is left of 0.
                            for (int i = commonData.FloatingTexts.Count - 1; i >= 0; i--)
                            {
                                if (commonData.FloatingTexts[i].Right+mergin < 0)
                                {
                                    // Finds the entry the text came from. A reposted entry's text
                                    // carries the original's ID, so the match uses RetweetedStatus
                                    // for those and TweetedStatus otherwise, as createLabel does.
                                    // The entry is marked CanErase, and the list event is raised
                                    // later in the same pass.
                                    lock (commonData.TweetList)
                                    {
                                        for (int j = 0; j < commonData.TweetList.Count; j++)
                                        {
                                            if (commonData.TweetList[j].Status.RetweetedStatus == null && commonData.TweetList[j].Status.TweetedStatus.ID == commonData.FloatingTexts[i].ID ||
                                                commonData.TweetList[j].Status.RetweetedStatus != null && commonData.TweetList[j].Status.RetweetedStatus.ID == commonData.FloatingTexts[i].ID)
                                            {
                                                Tweet tweet = commonData.TweetList[j];
                                                tweet.CanErase = true;
                                                commonData.TweetList[j] = tweet;
                                                newTweet = true;
                                                break;
                                            }
                                        }
                                    }
                                    // A removed text is never drawn again, so its bitmap is
                                    // disposed here.
                                    commonData.FloatingTexts[i].Image.Dispose();
                                    commonData.FloatingTexts.Remove(commonData.FloatingTexts[i]);
                                }
                                if (StopPerformThread == true)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        String errorText = "予期していないエラーが発生しました。";
                        errorText += Environment.NewLine + ex.Message;
                        MessageBox.Show(errorText, "例外発生 - perform",
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);
                    }
                    // A repaint is asked for only on frames IsDraw allows, and only if none is
                    // pending. Setting the flag before BeginInvoke keeps at most one request
                    // queued, and OnPaint clears it.
                    if (timer.IsDraw() == true)
                    {
                        if (updateInvalide == false)
                        {
                            updateInvalide = true;
                            this.BeginInvoke(new MethodInvoker(this.Invalidate));
                        }
                        timer.CalcFps();
                    }

                    // Raised on the scroll thread, after all the locks above are released.
                    if (newTweet == true)
                    {
                        if (tweetListUpdate != null)
                        {
                            tweetListUpdate.Invoke(this, System.EventArgs.Empty);
                        }
                        newTweet = false;
                    }
                }
            }
        }

        /// <summary>
        /// Clearing updateInvalide after drawing is what lets Perform move the texts and ask for
        /// the next repaint.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics);
            updateInvalide = false;
        }

        /// <summary>
        /// Paints the whole client area on every call: the background first, then each visible
        /// text, then the unread counter and the pause mark on top. The form uses the Opaque style,
        /// so nothing is erased before this runs.
        /// </summary>
        private void Draw(Graphics g)
        {
            if (gradation == true)
            {
                // Horizontal gradient from backColor1 at the left edge to backColor2 at the right.
                using (LinearGradientBrush brush = new LinearGradientBrush(this.ClientRectangle, backColor1, backColor2, LinearGradientMode.Horizontal))
                {
                    brush.GammaCorrection = true;
                    g.FillRectangle(brush, this.ClientRectangle);
                }
            }
            else
            {
                g.Clear(backColor1);
            }

            try
            {
                lock (commonData.FloatingTexts)
                {
                    foreach (FloatingText ft in commonData.FloatingTexts)
                    {
                        // Texts lying wholly right or wholly left of the bar are skipped. Each
                        // drawn text is centred vertically from its own height, not from ft.Top.
                        if ((this.Width < ft.Left) || (ft.Right < 0))
                        {
                            continue;
                        }
                        g.DrawImage(ft.Image, (int)ft.Left, (this.Height - ft.Height) / 2);

                        if (StopPerformThread == true)
                        {
                            break;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                String errorText = "予期していないエラーが発生しました。";
                errorText += Environment.NewLine + ex.Message;
                MessageBox.Show(errorText, "例外発生 - draw",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }

            if (notYetReadVisible == true)
            {
                using (Font fnt = new Font(textFont.FontFamily, 10.5f, FontStyle.Bold))
                using (SolidBrush brush = new SolidBrush(textColor))
                {
                    // The string is measured first so it sits flush in the bottom right corner. A
                    // 90 by 16 text on a 1920 by 48 bar is drawn at (1830, 32).
                    String text = "[未読数：" + notYetReadCount + "]";
                    SizeF size = g.MeasureString(text, fnt);
                    g.DrawString(text, fnt, brush, new PointF(this.Width - size.Width, this.Height - size.Height));
                }
            }

            if (scrollPause == true)
            {
                using (Font fnt = new Font(textFont.FontFamily, 10.5f, FontStyle.Bold))
                using (SolidBrush brush = new SolidBrush(textColor))
                {
                    String text = "[PAUSE]";
                    g.DrawString(text, fnt, brush, new PointF(1, 1));
                }
            }
        }

        /// <summary>
        /// Fetches posts and appends those not yet in TweetList as unread entries. It then trims
        /// the list to its newest 100 and raises tweetListUpdate if anything changed. Runs on the
        /// UI thread at start and from forcedReload, and on the timer thread otherwise. Errors are
        /// shown in a message box, and the trim still runs after a failed fetch.
        /// </summary>
        private void Reload()
        {
            bool newTweet = false;
            String getId = "";
            lock (commonData.TweetList)
            {
                if (commonData.TweetList.Count() > 0)
                {
                    // The last entry's ID becomes the fetch's second argument; it stays empty
                    // while the list is empty.
                    getId = commonData.TweetList.Last().Status.TweetedStatus.ID;
                }
            }
            // progress, i and count only feed the text of the general error box. progress 1 means
            // the fetch returned, 2 that the merge loop began and 3 that it finished.
            int progress = 0;
            int i = 0;
            int count = 0;
            try
            {
                // Home mode, or List mode with no list chosen, fetches the home timeline. Only
                // List mode with an ID fetches that list.
                IList<TwitterStatus> st = filterMode==eFilterMode.Home || (filterMode == eFilterMode.List && filterListId=="") ? twitterApi.GetHomeTimeline(reloadCount, getId) : twitterApi.GetListStatuses(filterListId, reloadCount, getId);
                progress = 1;
                // A null result returns before the trim and the update event.
                if (st == null)
                {
                    return;
                }

                progress = 2;
                i = 0;
                count = st.Count;
                // Walks the fetched posts from the last index down to 0, so the post at index 0 is
                // appended last. The counter is decremented at the bottom of the body, not in the
                // loop header.
                for (int j = st.Count - 1; j >= 0; )
                {
                    bool same = false;
                    // This first check only decides whether profile images are read and an entry
                    // is built.
                    lock (commonData.TweetList)
                    {
                        if (commonData.TweetList.Count() > 0)
                        {
                            foreach (Tweet tw in commonData.TweetList)
                            {
                                if (tw.Status != null)
                                {
                                    if (st[j].TweetedStatus.ID == tw.Status.TweetedStatus.ID)
                                    {
                                        same = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (same == false)
                    {
                        // The poster's profile image, and for a repost also the original author's,
                        // is passed to readProfileImage before the entry is added.
                        CommonGraphics.readProfileImage(st[j].TweetedStatus.User.ProfileImageUrl);
                        if (st[j].RetweetedStatus != null)
                        {
                            CommonGraphics.readProfileImage(st[j].RetweetedStatus.User.ProfileImageUrl);
                        }

                        Tweet tweet = new Tweet()
                        {
                            NotYetRead = true,
                            CanErase = false,
                            Status = st[j]
                        };
                        lock (commonData.TweetList)
                        {
                            // Checked again under the lock that adds it: a reload on another
                            // thread may have added the same post since the check above.
                            if (!commonData.TweetList.Exists(tw => tw.Status != null && tw.Status.TweetedStatus.ID == tweet.Status.TweetedStatus.ID))
                            {
                                commonData.TweetList.Add(tweet);
                                newTweet = true;
                            }
                        }
                    }
                    j--;
                    i = j;
                }
                progress = 3;
            }
            catch (System.Net.WebException ex0)
            {
                String errorText0 = "しばらく待ってからやり直してください。" + Environment.NewLine +
                                    Environment.NewLine +
                                    "くり返しエラーが発生する場合は、Twitterの認証に失敗している可能性があります。" + Environment.NewLine +
                                    "もう一度、認証をやり直してください。" + Environment.NewLine;
                MessageBox.Show(errorText0, "【エラー】タイムラインの取得に失敗しました",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                String errorText = "予期していないエラーが発生しました。";
                errorText += Environment.NewLine + ex.Message;
                errorText += Environment.NewLine + "S:" + progress.ToString() + ",I:" + i.ToString() + ",C:" + count.ToString();
                errorText += Environment.NewLine + "E:" + ex.ToString();
                MessageBox.Show(errorText, "例外発生 - reload(Main)",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }

            // このツールをずっと起動しつつける人のために
            try
            {
                lock (commonData.TweetList)
                {
                    // Keeps only the newest 100 entries: with 130, the first 30 are removed. A
                    // trim also counts as a change for the update event.
                    if (commonData.TweetList.Count() > 100)
                    {
                        int len = commonData.TweetList.Count() - 100;
                        commonData.TweetList.RemoveRange(0, len);
                        newTweet = true;
                    }
                }
            }
            catch (Exception ex)
            {
                String errorText = "予期していないエラーが発生しました。";
                errorText += Environment.NewLine + ex.Message;
                MessageBox.Show(errorText, "例外発生 - reload(GarbageCollection)",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }

            if (newTweet == true)
            {
                if (tweetListUpdate != null)
                {
                    tweetListUpdate.Invoke(this, System.EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Appends one placeholder entry with a fixed ID, a sample text and an empty profile image
        /// URL, then raises tweetListUpdate. It does not look for an existing entry with the same
        /// ID.
        /// </summary>
        private void ReloadDummy()
        {
            Tweet tweet = new Tweet()
            {
                NotYetRead = true,
                CanErase = false,
                Status = new TwitterStatus()
                {
                    TweetedStatus = new TwitterStatus.TweetStatus()
                    {
                        ID = "1",
                        Created_at = DateTime.Now,
                        Source="TLBar",
                        User = new TwitterStatus.UserStatus()
                        {
                            ID = "1",
                            Name = "User",
                            ProfileImageUrl = "",
                            Screen_name = "User"
                        },
                        Text = "ここに発言が表示されます。電光掲示板のようにスクロールします。まずは一度、試してみてください。"
                    }
                }
            };

            lock (commonData.TweetList)
            {
                commonData.TweetList.Add(tweet);
            }

            if (tweetListUpdate != null)
            {
                tweetListUpdate.Invoke(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Adds at most one new scrolling text per call, taken from the first entry still marked
        /// NotYetRead, and then marks that entry read. If no such entry is left and repeat mode is
        /// on, it appends up to repeatCount translucent copies of the newest entries instead.
        /// Perform calls it from the scroll thread, and it takes the FloatingTexts lock inside the
        /// TweetList lock.
        /// </summary>
        private void createLabel()
        {
            try
            {
                bool newTweet = false;
                lock (commonData.TweetList)
                {
                    for (int i = 0; i < commonData.TweetList.Count(); i++)
                    {
                        if (commonData.TweetList[i].NotYetRead == true)
                        {
                            FloatingText ft = new FloatingText();
                            // For a repost, the text shows the original post: its ID, text, source
                            // and time. The original author's image is the main one and the
                            // reposting user's is the small one, and the reposting user's name is
                            // added in "(RT:...)" after the author's.
                            if (commonData.TweetList[i].Status.RetweetedStatus == null)
                            {
                                ft.ID = commonData.TweetList[i].Status.TweetedStatus.ID;
                                ft.ProfileName = commonData.TweetList[i].Status.TweetedStatus.User.Name;
                                ft.UserName = commonData.TweetList[i].Status.TweetedStatus.User.Screen_name;
                                ft.Text = commonData.TweetList[i].Status.TweetedStatus.Text;
                                ft.ProfileImageUrl = commonData.TweetList[i].Status.TweetedStatus.User.ProfileImageUrl;
                                ft.ProfileImageUrlSmall = null;
                                ft.Via =  commonData.TweetList[i].Status.TweetedStatus.Via;
                                ft.CreatedAt = commonData.TweetList[i].Status.TweetedStatus.Created_at;
                            }
                            else
                            {
                                ft.ID = commonData.TweetList[i].Status.RetweetedStatus.ID;
                                ft.ProfileName = commonData.TweetList[i].Status.RetweetedStatus.User.Name + "(RT:" + commonData.TweetList[i].Status.TweetedStatus.User.Name + ")";
                                ft.UserName = commonData.TweetList[i].Status.RetweetedStatus.User.Screen_name + "(RT:" + commonData.TweetList[i].Status.TweetedStatus.User.Screen_name + ")";
                                ft.Text = commonData.TweetList[i].Status.RetweetedStatus.Text;
                                ft.ProfileImageUrl = commonData.TweetList[i].Status.RetweetedStatus.User.ProfileImageUrl;
                                ft.ProfileImageUrlSmall = commonData.TweetList[i].Status.TweetedStatus.User.ProfileImageUrl;
                                ft.Via = commonData.TweetList[i].Status.RetweetedStatus.Via; 
                                ft.CreatedAt = commonData.TweetList[i].Status.RetweetedStatus.Created_at;
                            }
                            // The text is rendered once into a bitmap here, so later moves only
                            // change Left. It starts at the right edge, just outside the visible
                            // area.
                            ft.Image = CommonGraphics.drawFloatingTextImage(iconViewMode, CommonGraphics.getUserProfileImage(ft.ProfileImageUrl), CommonGraphics.getUserProfileImage(ft.ProfileImageUrlSmall), ft.GetMsg(nameViewMode,viaViewMode), textFont, textColor, borderColor);
                            ft.Left = this.Width;
                            ft.Top = (this.Height - ft.Height) / 2;
                            newTweet = true;

                            Tweet tw = commonData.TweetList[i];
                            tw.NotYetRead = false;
                            commonData.TweetList[i] = tw;

                            lock (commonData.FloatingTexts)
                            {
                                commonData.FloatingTexts.Add(ft);
                            }
                            break;
                        }
                    }
                }

                if (repeatMode == true && newTweet == false)
                {
                    // Replays only when nothing is on screen or the last text has come fully
                    // inside the right edge, so a replay batch is not stacked onto one still
                    // entering.
                    if (commonData.FloatingTexts.Count() ==0 ||  commonData.FloatingTexts.LastOrDefault().Right < this.Width)
                    {
                        // リピート処理
                        lock (commonData.TweetList)
                        {
                            // Replay texts are laid out left to right from the right edge, each
                            // one starting its image width plus the margin after the previous one.
                            // Indices run up from Count - repeatCount. With 5 and a list of 3,
                            // indices -2 and -1 are skipped and 0, 1, 2 are used; with a list of
                            // 8, indices 3 to 7 are used.
                            int left = this.Width;
                            int count = repeatCount;
                            for (int k = 0; k < count; k++)
                            {
                                int index = commonData.TweetList.Count() - count + k;
                                if (index >= 0 && index <= commonData.TweetList.Count()-1)
                                {
                                    FloatingText ft = new FloatingText();
                                    if (commonData.TweetList[index].Status.RetweetedStatus == null)
                                    {
                                        ft.ID = commonData.TweetList[index].Status.TweetedStatus.ID;
                                        ft.ProfileName = commonData.TweetList[index].Status.TweetedStatus.User.Name;
                                        ft.UserName = commonData.TweetList[index].Status.TweetedStatus.User.Screen_name;
                                        ft.Text = commonData.TweetList[index].Status.TweetedStatus.Text;
                                        ft.ProfileImageUrl = commonData.TweetList[index].Status.TweetedStatus.User.ProfileImageUrl;
                                        ft.ProfileImageUrlSmall = null;
                                        ft.Via = commonData.TweetList[index].Status.TweetedStatus.Via;
                                        ft.CreatedAt = commonData.TweetList[index].Status.TweetedStatus.Created_at;
                                    }
                                    else
                                    {
                                        ft.ID = commonData.TweetList[index].Status.RetweetedStatus.ID;
                                        ft.ProfileName = commonData.TweetList[index].Status.RetweetedStatus.User.Name + "(RT:" + commonData.TweetList[index].Status.TweetedStatus.User.Name + ")";
                                        ft.UserName = commonData.TweetList[index].Status.RetweetedStatus.User.Screen_name + "(RT:" + commonData.TweetList[index].Status.TweetedStatus.User.Screen_name + ")";
                                        ft.Text = commonData.TweetList[index].Status.RetweetedStatus.Text;
                                        ft.ProfileImageUrl = commonData.TweetList[index].Status.RetweetedStatus.User.ProfileImageUrl;
                                        ft.ProfileImageUrlSmall = commonData.TweetList[index].Status.TweetedStatus.User.ProfileImageUrl;
                                        ft.Via = commonData.TweetList[index].Status.RetweetedStatus.Via;
                                        ft.CreatedAt = commonData.TweetList[index].Status.RetweetedStatus.Created_at;
                                    }

                                    ft.Image = CommonGraphics.drawFloatingTextImage(iconViewMode, CommonGraphics.getUserProfileImage(ft.ProfileImageUrl), CommonGraphics.getUserProfileImage(ft.ProfileImageUrlSmall), ft.GetMsg(nameViewMode,viaViewMode), textFont, textColor, borderColor);
                                    //半透明にする
                                    Bitmap bmp = new Bitmap(ft.Width, ft.Height);
                                    //ColorMatrixオブジェクトの作成
                                    ColorMatrix cm = new ColorMatrix();
                                    //ColorMatrixの行列の値を変更して、アルファ値が0.65に変更されるようにする
                                    cm.Matrix00 = 1;
                                    cm.Matrix11 = 1;
                                    cm.Matrix22 = 1;
                                    cm.Matrix33 = 0.65F;
                                    cm.Matrix44 = 1;
                                    //ImageAttributesオブジェクトの作成
                                    ImageAttributes ia = new ImageAttributes();
                                    //ColorMatrixを設定する
                                    ia.SetColorMatrix(cm);
                                    //ImageAttributesを使用して図を描く
                                    Graphics g = Graphics.FromImage(bmp);
                                    g.DrawImage(ft.Image,
                                                new Rectangle(0, 0, ft.Image.Width, ft.Image.Height),
                                                0, 0, ft.Image.Width, ft.Image.Height, GraphicsUnit.Pixel, ia);
                                    g.Dispose();
                                    ia.Dispose();
                                    // The opaque image is disposed once the translucent copy
                                    // exists, and the copy takes its place.
                                    ft.Image.Dispose();
                                    ft.Image = bmp;
                                    ft.Left = left;
                                    ft.Top = (this.Height - ft.Height) / 2;
                                    int mergin = (int)textFont.GetHeight() * 2;
                                    left = left + ft.Image.Width + mergin;
                                    newTweet = true;
                                    // The mark keeps replayed texts out of updateNotYetRead's
                                    // count.
                                    ft.IsRepeat = true;

                                    lock (commonData.FloatingTexts)
                                    {
                                        commonData.FloatingTexts.Add(ft);
                                    }
                                }
                            }
                        }
                    }
                }

                if (newTweet == false)
                {
                    return;
                }

                if (tweetListUpdate != null)
                {
                    tweetListUpdate.Invoke(this, System.EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                String errorText = "予期していないエラーが発生しました。";
                errorText += Environment.NewLine + ex.Message;
                MessageBox.Show(errorText, "例外発生 - updateTexts",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Counts texts still waiting beyond the right edge, leaving out replays, plus entries not
        /// yet turned into texts. For example, 2 waiting texts and 3 unread entries give 5. Runs
        /// every second on a timer thread and only writes the field that Draw reads.
        /// </summary>
        private void updateNotYetRead()
        {
            int notYetReadCount = 0;
            lock (commonData.FloatingTexts)
            {
                foreach (FloatingText ft in commonData.FloatingTexts)
                {
                    if (ft.IsRepeat == true)
                    {
                        continue;
                    }
                    if (this.Width < ft.Left)
                    {
                        notYetReadCount += 1;
                    }
                }
            }

            lock (commonData.TweetList)
            {
                foreach (Tweet tw in commonData.TweetList)
                {
                    if (tw.NotYetRead == true)
                    {
                        notYetReadCount += 1;
                    }
                }
                this.notYetReadCount = notYetReadCount;
            }
        }

        /// <summary>
        /// 定期読み込みタイマ関決め
        /// </summary>
        private System.Threading.TimerCallback reloadTimerDelegate;
        private System.Threading.Timer reloadTimer;

        /// <summary>
        /// Stops the timer for the length of Reload, so a slow fetch cannot overlap the next tick.
        /// Restarting sets a fresh due time, so the next reload comes a full period after this one
        /// ends.
        /// </summary>
        private void reloadCallback(Object o)
        {
            reloadTimerStop();
            this.Reload();
            reloadTimerStart();
        }

        private void reloadTimerStart()
        {
            reloadTimerStart(this.reloadPeriod);
        }

        /// <summary>
        /// value is in seconds. The first call creates the timer; later calls change its schedule,
        /// which also restarts the wait from now. The field holds the timer, which keeps it from
        /// being collected while in use.
        /// </summary>
        private void reloadTimerStart(int value)
        {
            int period = value * 1000;
            if (reloadTimer == null)
            {
                reloadTimerDelegate = new System.Threading.TimerCallback(this.reloadCallback);
                reloadTimer = new System.Threading.Timer(reloadTimerDelegate, null, period, period);
            }
            else
            {
                reloadTimer.Change(period, period);
            }
        }

        private void reloadTimerStop()
        {
            if (reloadTimer == null)
            {
                return;
            }

            // Timeout.Infinite for both due time and interval disables the timer without disposing
            // it, so reloadTimerStart can use Change again later.
            reloadTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// 未読数チェック用
        /// </summary>
        private System.Threading.TimerCallback updateNotYetReadTimerDelegate;
        private System.Threading.Timer updateNotYetReadTimer;

        private void updateNotYetReadCallback(Object o)
        {
            updateNotYetRead();
        }

        /// <summary>
        /// Runs updateNotYetRead every 1000 ms on a pool thread; the first run comes one second
        /// after the timer starts.
        /// </summary>
        private void updateNotYetReadTimerStart()
        {
            int period = 1000;
            if (updateNotYetReadTimer == null)
            {
                updateNotYetReadTimerDelegate = new System.Threading.TimerCallback(this.updateNotYetReadCallback);
                updateNotYetReadTimer = new System.Threading.Timer(updateNotYetReadTimerDelegate, null, period, period);
            }
            else
            {
                updateNotYetReadTimer.Change(period, period);
            }
        }

        private void updateNotYetReadTimerStop()
        {
            if (updateNotYetReadTimer == null)
            {
                return;
            }

            updateNotYetReadTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Sets up a bar with no border and no taskbar button, 48 pixels high and as wide as the
        /// working area, placed at its bottom by default. It then moves and sizes the bar to the
        /// stored place and size if they were saved.
        /// </summary>
        private void InitializeForm()
        {
            this.Opacity = opacity / 100.0f;
            this.TopMost = topMost;

            this.ControlBox = false; 
            this.ShowInTaskbar = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;

            // 使っていない高さ
            int h = Screen.GetWorkingArea(this).Height;

            // 表示する高さと幅
            int w = Screen.GetWorkingArea(this).Width;
            this.Width = w;
            this.Height = 48;

            // ウィンドウの表示場所
            this.StartPosition = FormStartPosition.Manual;
            this.Left = 0;
            // With a working area 1040 pixels high, Top becomes 992; Left is always 0 here.
            this.Top = h-this.Height;

            Properties.Settings s = Properties.Settings.Default;

            // -1 in either coordinate means nothing was stored, so the default stays. The two
            // checks are independent: a stored size is still applied when no place was stored.
            if (s.LastLocation.X != -1 && s.LastLocation.Y != -1)
            {
                this.Location = s.LastLocation;
            }
            if (s.LastClientSize.Width != -1 && s.LastClientSize.Height != -1)
            {
                this.Size = s.LastClientSize;
            }

            // Double buffering cuts flicker from the per-frame repaints. The Opaque style skips
            // background erasing, because Draw fills the whole area itself.
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.Opaque, true);

            this.formResizer = new FormDragResizer(this, FormDragResizer.ResizeDirection.All, 8, true, new Size(16, 16));
            this.formMover = new FormDragMover(this, 8, true, new Size(16, 16));

            InitializeContextMenu();
        }

        /// <summary>
        /// Builds one menu that serves both as the bar's right-click menu and as the tray icon's
        /// menu.
        /// </summary>
        private void InitializeContextMenu()
        {
            ContextMenuStrip cs = new ContextMenuStrip();

            // 終了
            ToolStripMenuItem close = new ToolStripMenuItem();
            close.Text = "終了(&Q)";
            close.Click += (object s, EventArgs e) =>
            {
                this.Close();
            };
            cs.Items.Add(close);

            // 再スタート
            ToolStripMenuItem restart = new ToolStripMenuItem();
            restart.Text = "リスタート(&R)";
            restart.Click += (object s, EventArgs e) =>
            {
                Application.Restart();
            };
            cs.Items.Add(restart);

            // セパレータ
            ToolStripSeparator sep1 = new ToolStripSeparator();
            cs.Items.Add(sep1);

            // 設定
            ToolStripMenuItem setting = new ToolStripMenuItem();
            setting.Text = "設定(&S)";
            setting.Click += (object s, EventArgs e) =>
            {
                this.appliSetting();
            };
            cs.Items.Add(setting);

            // セパレータ
            ToolStripSeparator sep2 = new ToolStripSeparator();
            cs.Items.Add(sep2);

            // 位置のリセット
            ToolStripMenuItem reset = new ToolStripMenuItem();
            reset.Text = "位置のリセット(&M)";

            ToolStripMenuItem fixedPosUpper = new ToolStripMenuItem();
            fixedPosUpper.Text = "上(&U)";
            fixedPosUpper.Click += (object s, EventArgs e) =>
            {
                MoveFixedPos(eFixedPos.Upper);
            };
            reset.DropDownItems.Add(fixedPosUpper);

            ToolStripMenuItem fixedPosCenter = new ToolStripMenuItem();
            fixedPosCenter.Text = "中央(&C)";
            fixedPosCenter.Click += (object s, EventArgs e) =>
            {
                MoveFixedPos(eFixedPos.Center);
            };
            reset.DropDownItems.Add(fixedPosCenter);

            ToolStripMenuItem fixedPosBottom = new ToolStripMenuItem();
            fixedPosBottom.Text = "下(&B)";
            fixedPosBottom.Click += (object s, EventArgs e) =>
            {
                MoveFixedPos(eFixedPos.Bottom);
            };
            reset.DropDownItems.Add(fixedPosBottom);
            cs.Items.Add(reset);

            // ツイート一覧
            ToolStripMenuItem list = new ToolStripMenuItem();
            list.Text = "ツイート一覧(&L)";
            ToolStripMenuItem list_list = new ToolStripMenuItem();
            list_list.Text = "リスト表示(&L)";
            list_list.Click += (object s, EventArgs e) =>
            {
                // The list window is created on first use and reused while it stays open. Its draw
                // parameters are passed only at creation. On close it unsubscribes from
                // tweetListUpdate, is disposed, and the field is cleared so the next click makes a
                // new window.
                if (tweetlistForm == null)
                {
                    tweetlistForm = new TweetListForm();
                    tweetlistForm.FormClosed += (object o,FormClosedEventArgs p) =>
                        {
                            this.tweetListUpdate -= new EventHandler(this.tweetlistForm.TweetListUpdate);
                            this.tweetlistForm.Dispose();
                            tweetlistForm = null;
                        };
                    this.tweetListUpdate += new EventHandler(this.tweetlistForm.TweetListUpdate);
                    tweetlistForm.SetDrawParameter(this.opacity, this.textFont, this.textColor, this.borderColor, this.gradation, this.backColor1, this.backColor2);
                }
                tweetlistForm.Show();
            };
            list.DropDownItems.Add(list_list);
            cs.Items.Add(list);

            // ヘルプ
            ToolStripMenuItem help = new ToolStripMenuItem();
            help.Text = "ヘルプ(&H)";

            ToolStripMenuItem about = new ToolStripMenuItem();
            about.Text = "TLBarについて(&A)";
            about.Click += (object s, EventArgs e) =>
            {
                // Shown modally and disposed as soon as it closes.
                AboutBox1 box = new AboutBox1();
                box.ShowDialog();
                box.Dispose();
            };
            help.DropDownItems.Add(about);
            help.DropDownItems.Add(new ToolStripSeparator());

            ToolStripMenuItem originalHp = new ToolStripMenuItem();
            originalHp.Text = "作者サイトへ(&H)";
            originalHp.Click += (object s, EventArgs e) =>
            {
                // Starting a process with an address as its file name hands that address to the
                // shell.
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = "http://author-site.example/";
                p.Start();
            };
            help.DropDownItems.Add(originalHp);

            ToolStripMenuItem support = new ToolStripMenuItem();
            support.Text = "サポートページへ(&S)";
            support.Click += (object s, EventArgs e) =>
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = "http://author-site.example/tlbar.html";
                p.Start();
            };
            help.DropDownItems.Add(support);

            cs.Items.Add(help);

            this.ContextMenuStrip = cs;
            this.notifyIcon1.ContextMenuStrip= cs;
        }

        /// <summary>
        /// Copies stored settings into the fields, casting the stored integers straight to the
        /// three enum types. If a read throws, an error box is shown, and the fields not yet
        /// reached keep their initial values.
        /// </summary>
        private void InitializeSetting()
        {
            // Upgrade runs only while IsUpgrade is false; saving the flag as true keeps it from
            // running on later starts.
            if (Properties.Settings.Default.IsUpgrade == false)
            {
                Properties.Settings.Default.Upgrade();
                Properties.Settings.Default.IsUpgrade = true;
                Properties.Settings.Default.Save();
            }

            Properties.Settings s = Properties.Settings.Default;
            try
            {
                this.reloadPeriod = s.ReloadPeriod;
                this.reloadCount = s.ReloadCount;
                this.opacity = s.Opacity;
                this.topMost = s.TopMost;
                this.textFont = s.TextFont;
                this.textColor = s.TextColor;
                this.borderColor = s.BorderColor;
                this.backColor1 = s.BackColor;
                this.backColor2 = s.BackColor2;
                this.gradation = s.Gradation;
                this.notYetReadVisible = s.notYetReadVisible;
                this.fps = s.FPS;
                this.scrollDistance = s.ScrollDistance;
                this.filterMode = (MainForm.eFilterMode)s.FilterMode;
                this.filterListId = s.FilterListId;
                this.iconViewMode = (eIconViewMode)s.IconViewMode;
                this.nameViewMode = (eNameViewMode)s.NameViewMode;
                this.viaViewMode = s.ViaViewMode;
                this.repeatMode = s.RepeatMode;
                this.repeatCount = s.RepeatCount;
            }
            catch (Exception ex)
            {
                String errorText = "予期していないエラーが発生しました。";
                errorText += Environment.NewLine + "設定ファイルの内容が異常です。ファイルが壊れている可能性があります。";
                errorText += Environment.NewLine + ex.Message;
                MessageBox.Show(errorText, "例外発生 - InitializeSetting",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Fills the dialog's parameter set from the current fields and the signed-in user, then
        /// shows the dialog modally. While open, the dialog can apply or reload through its two
        /// events. On any result other than Cancel, its final parameters are applied once more
        /// through UpdateSettingFormSetting.
        /// </summary>
        private void appliSetting()
        {
            using (SettingForm form = new SettingForm())
            {
                form.sampleAreaHeight = this.Height;
                form.twitterApi = this.twitterApi;
                // The lists and, below, the user status are fetched through twitterApi before the
                // dialog is shown.
                form.twitterLists = twitterApi.GetLists();

                SettingFormApplyEventArgs param = new SettingFormApplyEventArgs();
                param.basicSetting.reloadPeriod = reloadPeriod;
                param.basicSetting.reloadCount = reloadCount;
                param.basicSetting.topMost = topMost;
                param.basicSetting.repeatMode = repeatMode;
                param.basicSetting.repeatCount = repeatCount;

                param.visualSetting.textFont = this.textFont;
                param.visualSetting.textColor = this.textColor;
                param.visualSetting.borderColor = this.borderColor;
                param.visualSetting.backColor1 = this.backColor1;
                param.visualSetting.backColor2 = this.backColor2;
                param.visualSetting.opacity = this.opacity;
                param.visualSetting.gradation = this.gradation;
                param.visualSetting.notYetReadVisible = this.notYetReadVisible;
                param.visualSetting.iconViewMode = this.iconViewMode;
                param.visualSetting.nameViewMode = this.nameViewMode;
                param.visualSetting.viaViewMode = this.viaViewMode;

                param.speedSetting.fps = this.fps;
                param.speedSetting.scrollDistance = this.scrollDistance;

                param.filterSetting.filterMode = this.filterMode;
                param.filterSetting.filterListId = this.filterListId;

                param.authSetting.userStatus = twitterApi.GetAuthUserStatus();
                
                form.param = param;
                form.RaiseSettingFormApplyEvent += new EventHandler<SettingFormApplyEventArgs>(this.HandleSettingFormApplyEvent);
                form.RaiseSettingFormReloadEvent += new EventHandler(this.HandleSettingFormReloadEvent);

                if (form.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }

                UpdateSettingFormSetting(form.param);
            }
        }


        /// <summary>
        /// Applies and saves only the visual settings, then re-renders and re-stacks every text
        /// with them. Opacity is set last through SetOpacity, which also works when called off the
        /// UI thread.
        /// </summary>
        private void UpdateVisualDialogSetting(VisualDialogApplyEventArgs e)
        {
            try
            {
                this.textFont = e.TextFont;
                this.textColor = e.TextColor;
                this.borderColor = e.BorderColor;
                this.backColor1 = e.BackColor1;
                this.backColor2 = e.BackColor2;
                this.opacity = e.Opacity;
                this.gradation = e.Gradation;
                this.notYetReadVisible = e.NotYetReadVisible;
                this.iconViewMode = e.IconViewMode;
                this.nameViewMode = e.NameViewMode;
                this.viaViewMode = e.ViaViewMode;

                Properties.Settings s = Properties.Settings.Default;
                s.TextFont = this.textFont;
                s.TextColor = this.textColor;
                s.BorderColor = this.borderColor;
                s.BackColor = this.backColor1;
                s.BackColor2 = this.backColor2;
                s.Opacity = this.opacity;
                s.Gradation = this.gradation;
                s.notYetReadVisible = this.notYetReadVisible;
                s.IconViewMode = (int)this.iconViewMode;
                s.NameViewMode = (int)this.nameViewMode;
                s.ViaViewMode = this.viaViewMode;
                s.Save();
            }
            catch (Exception ex)
            {
                String errorText = "予期していないエラーが発生しました。";
                errorText += Environment.NewLine + "入力された内容が異常だった可能性があります。";
                errorText += Environment.NewLine + ex.Message;
                MessageBox.Show(errorText, "例外発生 - UpdateVisualDialogSetting",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }
            // The first text keeps its Left; each later one starts at the previous one's right
            // edge plus the margin, for example 1000 + 54 = 1054.
            int mergin = (int)textFont.GetHeight() * 2;
            lock (commonData.FloatingTexts)
            {
                for (int i = 0; i < commonData.FloatingTexts.Count(); i++)
                {
                    FloatingText ft = commonData.FloatingTexts[i];
                    ft.Image = CommonGraphics.drawFloatingTextImage(iconViewMode, CommonGraphics.getUserProfileImage(ft.ProfileImageUrl), CommonGraphics.getUserProfileImage(ft.ProfileImageUrlSmall), ft.GetMsg(nameViewMode,viaViewMode), textFont, textColor, borderColor);
                    if (i > 0)
                    {
                        ft.Left = commonData.FloatingTexts[i - 1].Right + mergin;
                    }
                    ft.Top = (this.Height - ft.Height) / 2;
                    commonData.FloatingTexts[i] = ft;
                }
            }
            SetOpacity(this.opacity / 100.0f);
        }

        private void HandleVisualDialogApplyEvent(object sender, VisualDialogApplyEventArgs e)
        {
            UpdateVisualDialogSetting(e);
        }

        /// <summary>
        /// Applies and saves the frame rate and scroll step; Perform picks both up on its next
        /// pass.
        /// </summary>
        private void HandleSpeedDialogApplyEvent(object sender, SpeedDialogApplyEventArgs e)
        {
            try
            {
                this.fps = e.Fps;
                this.scrollDistance = e.ScrollDistance;

                Properties.Settings s = Properties.Settings.Default;
                s["FPS"] = this.fps;
                s["ScrollDistance"] = this.scrollDistance;
                s.Save();
            }
            catch (Exception ex)
            {
                String errorText = "予期していないエラーが発生しました。";
                errorText += Environment.NewLine + "入力された内容が異常だった可能性があります。";
                errorText += Environment.NewLine + ex.Message;
                MessageBox.Show(errorText, "例外発生 - viewSetting",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }
        }

        private void HandleSettingFormApplyEvent(object sender, SettingFormApplyEventArgs e)
        {
            UpdateSettingFormSetting(e);
        }

        /// <summary>
        /// Empties the on-screen texts and the post list, and flags the list for renewal in the
        /// list window. It then raises tweetListUpdate so that window can refresh, and fetches
        /// afresh with the current filter.
        /// </summary>
        private void forcedReload()
        {
            try
            {
                lock (commonData.FloatingTexts)
                {
                    commonData.FloatingTexts.Clear();
                }
                lock (commonData.TweetList)
                {
                    commonData.TweetList.Clear();
                    commonData.IsTweetListRenewToTweetListForm = true;
                }
                if (tweetListUpdate != null)
                {
                    tweetListUpdate.Invoke(this, System.EventArgs.Empty);
                }
                Reload();
            }
            catch (Exception ex)
            {
                String errorText = "予期していないエラーが発生しました。";
                errorText += Environment.NewLine + "入力された内容が異常だった可能性があります。";
                errorText += Environment.NewLine + ex.Message;
                MessageBox.Show(errorText, "例外発生 - forceReload",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Compares each new value with the current field first and acts only on what changed;
        /// afterwards it copies every value into the fields and saves them. The comparisons must
        /// come before the copy, because after it the fields already equal the new values.
        /// </summary>
        private void UpdateSettingFormSetting(SettingFormApplyEventArgs param)
        {
            // 定期読み込み
            if (reloadPeriod != param.basicSetting.reloadPeriod)
            {
                // The period is passed explicitly because reloadPeriod still holds the old value
                // at this point.
                reloadTimerStart(param.basicSetting.reloadPeriod);
            }

            // 最前面
            if (topMost != param.basicSetting.topMost)
            {
                SetTopMost(param.basicSetting.topMost);
            }

            // フォントなど
            if (textFont != param.visualSetting.textFont ||
                iconViewMode != param.visualSetting.iconViewMode ||
                nameViewMode != param.visualSetting.nameViewMode ||
                viaViewMode != param.visualSetting.viaViewMode ||
                textColor != param.visualSetting.textColor ||
                borderColor != param.visualSetting.borderColor)
            {
                // Font is compared by reference, so any Font object other than the current one
                // counts as a change. Texts are re-rendered with the values from param, since the
                // fields are only updated further down.
                int mergin = (int)param.visualSetting.textFont.GetHeight() * 2;
                lock (commonData.FloatingTexts)
                {
                    for (int i = 0; i < commonData.FloatingTexts.Count(); i++)
                    {
                        FloatingText ft = commonData.FloatingTexts[i];
                        ft.Image = CommonGraphics.drawFloatingTextImage(param.visualSetting.iconViewMode, CommonGraphics.getUserProfileImage(ft.ProfileImageUrl), CommonGraphics.getUserProfileImage(ft.ProfileImageUrlSmall), ft.GetMsg(param.visualSetting.nameViewMode,param.visualSetting.viaViewMode), param.visualSetting.textFont, param.visualSetting.textColor, param.visualSetting.borderColor);
                        if (i > 0)
                        {
                            ft.Left = commonData.FloatingTexts[i - 1].Right + mergin;
                        }
                        ft.Top = (this.Height - ft.Height) / 2;
                        commonData.FloatingTexts[i] = ft;
                    }
                }
            }

            // 透明度
            if (opacity != param.visualSetting.opacity)
            {
                SetOpacity(param.visualSetting.opacity / 100.0f);
            }

            if (this.filterMode != param.filterSetting.filterMode ||
                this.filterListId != param.filterSetting.filterListId)
            {
                // The filter fields are set before forcedReload, so its Reload fetches with the
                // new filter.
                this.filterMode = param.filterSetting.filterMode;
                this.filterListId = param.filterSetting.filterListId;
                this.forcedReload();
            }

            try
            {
                this.reloadPeriod = param.basicSetting.reloadPeriod;
                this.reloadCount = param.basicSetting.reloadCount;
                this.topMost = param.basicSetting.topMost;
                this.repeatMode = param.basicSetting.repeatMode;
                this.repeatCount = param.basicSetting.repeatCount;

                this.fps = param.speedSetting.fps;
                this.scrollDistance = param.speedSetting.scrollDistance;

                this.textFont = param.visualSetting.textFont;
                this.textColor = param.visualSetting.textColor;
                this.borderColor = param.visualSetting.borderColor;
                this.backColor1 = param.visualSetting.backColor1;
                this.backColor2 = param.visualSetting.backColor2;
                this.gradation = param.visualSetting.gradation;
                this.opacity = param.visualSetting.opacity;
                this.notYetReadVisible = param.visualSetting.notYetReadVisible;
                this.iconViewMode = param.visualSetting.iconViewMode;
                this.nameViewMode = param.visualSetting.nameViewMode;
                this.viaViewMode = param.visualSetting.viaViewMode;
                this.filterMode = param.filterSetting.filterMode;
                this.filterListId = param.filterSetting.filterListId;

                Properties.Settings s = Properties.Settings.Default;
                s.ReloadPeriod = this.reloadPeriod;
                s.ReloadCount = this.reloadCount;
                s.TopMost = this.topMost;
                s.RepeatMode = this.repeatMode;
                s.RepeatCount = this.repeatCount;

                s.FPS = this.fps;
                s.ScrollDistance = this.scrollDistance;

                s.TextFont = this.textFont;
                s.TextColor = this.textColor;
                s.BorderColor = this.borderColor;
                s.BackColor = this.backColor1;
                s.BackColor2 = this.backColor2;
                s.Gradation = this.gradation;
                s.Opacity = this.opacity;
                s.notYetReadVisible = this.notYetReadVisible;
                s.IconViewMode = (int)this.iconViewMode;
                s.NameViewMode = (int)this.nameViewMode;
                s.ViaViewMode = this.viaViewMode;
                s.FilterMode = (int)this.filterMode;
                s.FilterListId = this.filterListId;

                s.Save();
            }
            catch (Exception ex)
            {
                String errorText = "予期していないエラーが発生しました。";
                errorText += Environment.NewLine + "入力された値が異常だった可能性があります。";
                errorText += Environment.NewLine + ex.Message;
                MessageBox.Show(errorText, "例外発生 - UpdteSettingFormSetting",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Switches back to the home timeline and saves that. It then reloads from scratch and
        /// restarts the timer, so the next timed reload comes a full period later.
        /// </summary>
        private void HandleSettingFormReloadEvent(object sender, EventArgs e)
        {
            this.filterMode = eFilterMode.Home;
            Properties.Settings s = Properties.Settings.Default;
            s.FilterMode = (int)this.filterMode;
            s.Save();
            this.forcedReload();
            this.reloadTimerStart();
        }

        private SimplePostForm simplePostForm;
        /// <summary>
        /// Toggles the small post form: a visible one is hidden. Otherwise the form takes the bar's
        /// current look and TopMost state, is sized to the bar, and is placed at the bar's top
        /// right corner before being shown.
        /// </summary>
        private void MainForm_DoubleClick(object sender, EventArgs e)
        {
            if (simplePostForm == null)
            {
                simplePostForm = new SimplePostForm(twitterApi);
            }
            if (simplePostForm.Visible == true)
            {
                simplePostForm.Hide();
                return;
            }
            simplePostForm.SetDrawParameter(opacity, textFont, textColor, borderColor, gradation, backColor1, backColor2);
            simplePostForm.AutoResize(this.ClientRectangle);
            simplePostForm.Location = PointToScreen(new Point(ClientRectangle.Width - simplePostForm.Width, ClientRectangle.Top));
            simplePostForm.TopMost = this.TopMost;
            simplePostForm.Show();
        }

        private delegate void SetOpacityCallback(float opacity);
        /// <summary>
        /// Opacity is always set on the UI thread: from another thread, the method calls itself
        /// through Invoke, which waits until the UI thread has set it.
        /// </summary>
        private void SetOpacity(float opacity)
        {
            if (this.InvokeRequired)
            {
                SetOpacityCallback d = new SetOpacityCallback(SetOpacity);
                this.Invoke(d, new object[] { opacity });
            }
            else
            {
                this.Opacity = opacity;
            }
        }

        private delegate void SetTopMostCallback(bool topMost);
        /// <summary>
        /// Same marshaling as SetOpacity, applied to TopMost.
        /// </summary>
        private void SetTopMost(bool topMost)
        {
            if (this.InvokeRequired == true)
            {
                SetTopMostCallback d = new SetTopMostCallback(SetTopMost);
                this.Invoke(d, new object[] { topMost });
            }
            else
            {
                this.TopMost = topMost;
            }
        }

        private enum eFixedPos { Upper, Center, Bottom};

        /// <summary>
        /// Resets the bar to the full working area width and 48 pixels high at the left edge, then
        /// places it at the top, middle or bottom. With a working area 1040 pixels high, Center
        /// gives Top (1040 - 48) / 2 = 496 and Bottom gives 992.
        /// </summary>
        private void MoveFixedPos(eFixedPos pos)
        {
            // 使っていない高さ
            int h = Screen.GetWorkingArea(this).Height;

            // 表示する高さと幅
            int w = Screen.GetWorkingArea(this).Width;
            this.Width = w;
            this.Height = 48;

            switch (pos)
            {
                case eFixedPos.Upper:
                    this.Top = 0;
                    this.Left = 0;
                break;
                case eFixedPos.Center:
                    this.Top = (h - this.Height) / 2;
                    this.Left = 0;
                    break;
                case eFixedPos.Bottom:
                    this.Top = h - this.Height;
                    this.Left = 0;
                    break;
                default:
                    break;
            }
        }

        private void MainForm_MouseDown(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // Only clicks at least 8 pixels in from every edge toggle the pause. On a 1920 by
                // 48 bar, that is the rectangle from (8, 8), 1904 by 32; clicks in the outer band
                // leave the pause as it is.
                Rectangle r = new Rectangle(8,8,this.Width-16, this.Height-16);
                if (r.Contains(e.Location))
                {
                    if (scrollPause == true)
                    {
                        scrollPause = false;
                    }
                    else
                    {
                        scrollPause = true;
                    }
                    Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Shows the tooltip for the first text whose box, built from ft.Left, ft.Top and its size,
        /// contains the cursor. The tooltip appears 8 pixels right of and below the cursor for
        /// 15000 ms. The FloatingTexts lock is held throughout, so the scroll thread waits
        /// meanwhile.
        /// </summary>
        private void MainForm_MouseHover(object sender, EventArgs e)
        {
            lock (commonData.FloatingTexts)
            {
                foreach (FloatingText ft in commonData.FloatingTexts)
                {
                    Rectangle rect = new Rectangle((int)ft.Left, (int)ft.Top, ft.Width, ft.Height);
                    Point pos = this.PointToClient(Cursor.Position);
                    if (rect.Contains(pos))
                    {
                        toolTip1.ToolTipIcon = ToolTipIcon.None;
                        toolTip1.ToolTipTitle = ft.GetToolTipTitle(this.nameViewMode);
                        toolTip1.InitialDelay = 2000;
                        toolTip1.Show(ft.GetToolTipText(), this, pos.X + 8, pos.Y + 8, 15000);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Hides the tooltip only when the cursor is outside the client area at that moment.
        /// </summary>
        private void MainForm_MouseLeave(object sender, EventArgs e)
        {
            if (this.ClientRectangle.Contains(this.PointToClient(Cursor.Position)) == false)
            {
                toolTip1.Hide(this);
            }
        }

        /// <summary>
        /// Takes the focus whenever the mouse moves over the bar while it is unfocused.
        /// </summary>
        private void MainForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.Focused == false)
            {
                this.Focus();
            }
        }
    }
}
