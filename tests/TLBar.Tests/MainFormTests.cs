/*
 * Runs the real MainForm on the UI thread against the API server set for the tests. It checks
 * where the bar opens and what it saves, how reloads add posts, how the bar survives a failed
 * reload and texts emptied under its scroll thread, how clicks pause the scrolling, and how repeat
 * mode scrolls the last posts again. Each test that starts a bar quits it in a finally block, so a
 * failed assertion doesn't leave the bar running into the next test.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TLBar.Twitter;
using Xunit;
using static TLBar.Tests.TestSupport;

namespace TLBar.Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// The shared CommonData singleton that the bar fills; the tests read its TweetList and
        /// FloatingTexts.
        /// </summary>
        CommonData data = CommonData.Instance;

        [Fact]
        public void Start_OpensTheBarAtTheBottomWithTheHomeTimeline()
        {
            OnUiThread(() =>
            {
                Reset();
                MainForm bar = StartBar();
                try
                {
                    Rectangle area = Screen.GetWorkingArea(bar);
                    // The bar opens 48 pixels high across the whole working area, flush with its
                    // bottom.
                    Assert.Equal(new Rectangle(0, area.Height - 48, area.Width, 48), bar.Bounds);
                    // Oldest first, as the stand-in's example file holds them.
                    Assert.Equal(new[] { "20001", "20002", "20003", "20004", "20005" },
                        data.TweetList.Select(t => t.Status.TweetedStatus.ID).Where(id => string.CompareOrdinal(id, "20005") <= 0));
                }
                finally
                {
                    Quit(bar);
                }
            });
        }

        [Fact]
        public void Quit_SavesPlaceAndSize_AndTheNextStartUsesThem()
        {
            OnUiThread(() =>
            {
                Reset();
                MainForm bar = StartBar();
                bar.Bounds = new Rectangle(10, 100, 600, 60);
                Quit(bar);

                // Reload drops the values held in memory, so the new form reads what Quit wrote to
                // the settings file.
                Properties.Settings.Default.Reload();
                MainForm next = new MainForm();
                try
                {
                    Assert.Equal(new Rectangle(10, 100, 600, 60), next.Bounds);
                }
                finally
                {
                    // Created without StartBar, so it is only disposed, not quit.
                    next.Dispose();
                }
            });
        }

        [Fact]
        public void Settings_KeepColoursAndFont_ThroughASaveThatNeverReadThem()
        {
            OnUiThread(() =>
            {
                // As on a first start: no file yet, and the save comes before the colours are read.
                // A new instance reads the saved file afresh, as a new process does.
                foreach (string file in System.IO.Directory.GetFiles(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "user.config", System.IO.SearchOption.AllDirectories).Where(f => f.Contains("TLBar.Tests")))
                    System.IO.File.Delete(file);
                Properties.Settings first = new Properties.Settings();
                first.IsUpgrade = true;
                first.Save();

                Properties.Settings next = new Properties.Settings();
                // The new instance reads the file just saved, and the colours and font must come
                // back as white, dark blue and a bold font rather than being lost in that save.
                Assert.Equal(Color.White.ToArgb(), next.TextColor.ToArgb());
                Assert.Equal(Color.DarkBlue.ToArgb(), next.BackColor2.ToArgb());
                Assert.True(next.TextFont.Bold);
            });
        }

        [Fact]
        public void Reload_AsksOnlyForNewerPosts_AndAddsNoPostTwice()
        {
            OnUiThread(() =>
            {
                Reset();
                MainForm bar = StartBar();
                try
                {
                    string text = "reload " + Guid.NewGuid();
                    Assert.True(new TwitterApi().Update(text));
                    // Two reloads in a row: the second must find no newer post, and neither may
                    // append a post already in the list.
                    Call(bar, "Reload");
                    Call(bar, "Reload");

                    Assert.Equal(text, data.TweetList.Last().Status.TweetedStatus.Text);
                    var ids = data.TweetList.Select(t => t.Status.TweetedStatus.ID).ToList();
                    // Distinct keeps the first occurrence of each ID in order, so it equals the
                    // list only when no ID repeats.
                    Assert.Equal(ids.Distinct(), ids);
                }
                finally
                {
                    Quit(bar);
                }
            });
        }

        [Fact]
        public void Reload_WithTheServerGone_ShowsTheErrorAndTheBarGoesOn()
        {
            OnUiThread(() =>
            {
                Reset();
                MainForm bar = StartBar();
                string apiBase = Environment.GetEnvironmentVariable("TWITTER_API_BASE");
                try
                {
                    // Points the API at port 9 of the loopback so that the timeline request fails;
                    // the DialogDriver records the caption of the error dialog this raises.
                    Environment.SetEnvironmentVariable("TWITTER_API_BASE", "http://127.0.0.1:9");
                    using (DialogDriver driver = new DialogDriver())
                    {
                        Call(bar, "Reload");
                        Assert.Contains("【エラー】タイムラインの取得に失敗しました", driver.Captions);
                    }
                    // The address is restored before checking that the bar still runs and scrolls
                    // texts; the finally block restores it again in case an assertion fails first.
                    Environment.SetEnvironmentVariable("TWITTER_API_BASE", apiBase);
                    Assert.False(bar.IsDisposed);
                    Assert.True(Pump(() => data.FloatingTexts.Count > 0));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("TWITTER_API_BASE", apiBase);
                    Quit(bar);
                }
            });
        }

        [Fact]
        public void PostBox_FollowsTheTopRightCornerOfTheBar()
        {
            OnUiThread(() =>
            {
                Reset();
                MainForm bar = StartBar();
                try
                {
                    SimplePostForm box = Field<SimplePostForm>(bar, "simplePostForm");
                    bar.Location = new Point(0, 300);
                    Assert.Equal(new Point(bar.Right - box.Width, 300), box.Location);
                    bar.Bounds = new Rectangle(0, 100, 800, 60);
                    // The box's right edge meets the bar's right edge and its top meets the bar's
                    // top: with the bar 800 wide at y 100, the box sits at 800 minus its width, at
                    // y 100.
                    Assert.Equal(new Point(800 - box.Width, 100), box.Location);
                }
                finally
                {
                    Quit(bar);
                }
            });
        }

        [Fact]
        public void Texts_EmptiedWhileTheBarScrolls_KeepScrollingWithoutAnError()
        {
            OnUiThread(() =>
            {
                Reset();
                Properties.Settings.Default.RepeatMode = true;
                Properties.Settings.Default.Save();
                MainForm bar = StartBar();
                bool stop = false;
                // Empties the texts as a change of list does (forcedReload), each time the scroll
                // thread has added one.
                Thread clearer = new Thread(() =>
                {
                    // Each clear holds the FloatingTexts lock, the object the other tests lock
                    // when they read the list.
                    while (!stop)
                        if (data.FloatingTexts.Count > 0)
                            lock (data.FloatingTexts)
                                data.FloatingTexts.Clear();
                });
                try
                {
                    using (DialogDriver driver = new DialogDriver())
                    {
                        clearer.Start();
                        // Three seconds of scrolling with texts removed out from under the scroll
                        // thread.
                        Wait(3000);
                        stop = true;
                        clearer.Join();
                        // New texts appearing after the clearer stops show that the scroll thread
                        // still runs, and no captured caption means that no error dialog was
                        // shown.
                        Assert.True(Pump(() => data.FloatingTexts.Count > 0), "the scroll thread has ended");
                        Assert.Empty(driver.Captions);
                    }
                }
                finally
                {
                    // Set again here so that the clearer loop ends even when the test fails before
                    // Join.
                    stop = true;
                    Quit(bar);
                }
            });
        }

        static void Click(MainForm bar, int x, int y)
        {
            // Calls the protected Control.OnMouseDown through reflection, so the bar handles a
            // left click at (x, y) in its own coordinates without moving the real pointer.
            typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(bar, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        [Fact]
        public void Texts_ScrollLeft_AndAClickInsideTheBorderPausesAndResumes()
        {
            OnUiThread(() =>
            {
                Reset();
                MainForm bar = StartBar();
                try
                {
                    Assert.True(Pump(() => data.FloatingTexts.Count > 0));
                    FloatingText first = data.FloatingTexts[0];
                    Assert.Equal("20001", first.ID);
                    // 20001 is the oldest post; in ProfileName mode its message begins with the
                    // profile name in full-width brackets.
                    Assert.Equal("［掲示板花子］おはようございます。今日もいい天気です。", first.GetMsg(MainForm.eNameViewMode.ProfileName, false));
                    // The first text must move more than 5 pixels left of the position read above.
                    Assert.True(Pump(() => data.FloatingTexts[0].Left < first.Left - 5));

                    Click(bar, 3, 20);
                    // x = 3 lies within the border, so that click doesn't pause; a click at x =
                    // 100 does, and a further click there resumes.
                    Assert.False(Field<bool>(bar, "scrollPause"));
                    Click(bar, 100, 20);
                    Assert.True(Field<bool>(bar, "scrollPause"));
                    Wait(100);
                    double paused = data.FloatingTexts[0].Left;
                    Wait(300);
                    // After 100 ms to settle, the position must not change over the next 300 ms
                    // while the bar is paused.
                    Assert.Equal(paused, data.FloatingTexts[0].Left);

                    Click(bar, 100, 20);
                    Assert.True(Pump(() => data.FloatingTexts[0].Left < paused - 5));
                }
                finally
                {
                    Quit(bar);
                }
            });
        }

        [Fact]
        public void ToolTip_ShowsAnAfternoonTimeAsSuch()
        {
            FloatingText ft = new FloatingText() { Text = "本文", Via = "web", CreatedAt = new DateTime(2026, 12, 1, 13, 5, 0) };
            // 13:05 must appear in 24-hour form.
            Assert.Contains(" 13:05:00 via web", ft.GetToolTipText());
        }

        [Fact]
        public void RepeatMode_ScrollsTheLastPostsAgainOnceAllAreRead()
        {
            OnUiThread(() =>
            {
                Reset();
                Properties.Settings.Default.RepeatMode = true;
                Properties.Settings.Default.RepeatCount = 2;
                Properties.Settings.Default.ScrollDistance = 60;
                Properties.Settings.Default.Save();
                MainForm bar = StartBar();
                try
                {
                    FloatingText[] repeats = null;
                    Assert.True(Pump(() =>
                    {
                        lock (data.FloatingTexts)
                            repeats = data.FloatingTexts.Where(ft => ft.IsRepeat).ToArray();
                        return repeats.Length >= 2;
                    }, 20000));
                    Assert.DoesNotContain(data.TweetList, t => t.NotYetRead);
                    var last = data.TweetList.Skip(data.TweetList.Count - 2)
                        .Select(t => (t.Status.RetweetedStatus ?? t.Status.TweetedStatus).ID);
                    // The first two repeats carry the IDs of the last two posts in the list, in
                    // order, taking RetweetedStatus's ID where a post has one.
                    Assert.Equal(last, repeats.Take(2).Select(ft => ft.ID));
                }
                finally
                {
                    Quit(bar);
                }
            });
        }
    }
}
