/*
 * Exercises sign-in and the API calls, both through the forms and through TwitterApi directly,
 * against the server that the test settings point at. The sign-in tests reset to a signed-out
 * state and let a DialogDriver answer the PIN dialog with the right PIN, a wrong one, or Cancel.
 * The other tests reset to the signed-in PIN user and call the timeline, list and post methods.
 * The ids and texts asserted here come from the data that server returns.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TLBar.Twitter;
using Xunit;
using static TLBar.Tests.TestSupport;

namespace TLBar.Tests
{
    public class TwitterTests
    {
        [Fact]
        public void FirstStart_SignsInWithThePin_SavesTheKeys_AndShowsTheTimeline()
        {
            OnUiThread(() =>
            {
                // Signed out, the bar asks for a PIN while StartBar pumps. The driver exists only
                // for that start, and EnterPin supplies the PIN shown on the authorize page.
                Reset(signedIn: false);
                MainForm bar;
                using (new DialogDriver(EnterPin))
                {
                    bar = StartBar();
                }
                try
                {
                    Assert.NotEmpty(CommonData.Instance.TweetList);
                    // Reload shows that the keys and the screen name were saved, not only set in
                    // memory.
                    Properties.Settings.Default.Reload();
                    Assert.Equal(Token, Properties.Settings.Default.AccessToken);
                    Assert.Equal("denko_taro", Properties.Settings.Default.ScreenName);
                }
                finally
                {
                    Quit(bar);
                }
            });
        }

        [Fact]
        public void SignIn_AWrongPinFails_AndCancelLeavesTheBarWithoutATimeline()
        {
            OnUiThread(() =>
            {
                Reset(signedIn: false);
                using (DialogDriver driver = new DialogDriver(dialog =>
                {
                    ((OAuthForm2)dialog).Pin_Text = "0000000";
                    dialog.DialogResult = DialogResult.OK;
                }))
                {
                    Assert.False(new TwitterApi().AuthSetting());
                    Assert.Contains("認証失敗", driver.Captions);
                }

                MainForm bar;
                // Cancelling the PIN dialog leaves the bar open with empty keys. Wait pumps for a
                // fixed second because there is no condition to wait for.
                using (new DialogDriver(dialog => dialog.DialogResult = DialogResult.Cancel))
                {
                    bar = new MainForm();
                    bar.Show();
                    Wait(1000);
                }
                try
                {
                    Assert.Empty(CommonData.Instance.TweetList);
                    Assert.Equal("", Properties.Settings.Default.AccessToken);
                }
                finally
                {
                    bar.Dispose();
                }
            });
        }

        [Fact]
        public void HomeTimeline_CarriesTheFields_RetweetsWithBothUsers_AndDecodedText()
        {
            OnUiThread(() =>
            {
                Reset();
                // 200 gives the same room that Reset gives the bar's reloads.
                var timeline = new TwitterApi().GetHomeTimeline(200);

                // A retweet carries the retweeting user in TweetedStatus and the original post,
                // with its own user, in RetweetedStatus.
                var retweet = timeline.Single(s => s.TweetedStatus.ID == "20004");
                Assert.Equal("scroll_jiro", retweet.TweetedStatus.User.Screen_name);
                Assert.Equal("20001", retweet.RetweetedStatus.ID);
                Assert.Equal("掲示板花子", retweet.RetweetedStatus.User.Name);
                Assert.Equal("おはようございます。今日もいい天気です。", retweet.RetweetedStatus.Text);

                var post = timeline.Single(s => s.TweetedStatus.ID == "20002");
                Assert.Null(post.RetweetedStatus);
                // The text comes back with its entities decoded and its line break kept; Via holds
                // the client name without the anchor.
                Assert.Equal("A & B <tag> の比較\n二行目", post.TweetedStatus.Text);
                Assert.Equal("SampleClient", post.TweetedStatus.Via);
                // The time is compared in UTC, so the check holds in any local time zone.
                Assert.Equal(new DateTime(2026, 12, 1, 9, 5, 30, DateTimeKind.Utc), post.TweetedStatus.Created_at.ToUniversalTime());

                // The second argument is a since id, so every post returned has a numerically
                // larger id.
                Assert.All(new TwitterApi().GetHomeTimeline(200, "20003"), s => Assert.True(long.Parse(s.TweetedStatus.ID) > 20003));
            });
        }

        [Fact]
        public void Lists_AreTheUsersLists_AndAListShowsOnlyItsMembersPosts()
        {
            OnUiThread(() =>
            {
                Reset();
                TwitterApi api = new TwitterApi();
                var friends = api.GetLists().Single(l => l.Slug == "friends");
                Assert.Equal("@denko_taro/friends", friends.FullName);

                var posts = api.GetListStatuses(friends.ID, 200);
                Assert.NotEmpty(posts);
                // Every post in the list comes from the list's one member.
                Assert.All(posts, s => Assert.Equal("keijiban", s.TweetedStatus.User.Screen_name));
                // Its vertical tab comes as the character entity, which is dropped as in the home timeline.
                Assert.Equal("午後の予定会議は三時からです。", posts.Single(s => s.TweetedStatus.ID == "20006").TweetedStatus.Text);
            });
        }

        [Fact]
        public void PostBox_SendsTheText_EmptiesAndHides_ButSendsNoEmptyOrOverlongText()
        {
            OnUiThread(() =>
            {
                Reset();
                TwitterApi api = new TwitterApi();
                using (SimplePostForm box = new SimplePostForm(api))
                {
                    TextBox text = Field<TextBox>(box, "textBox1");
                    Button send = Field<Button>(box, "button1");
                    box.Show();

                    // 141 characters is one over the limit. Neither this text nor the empty one is
                    // sent, so the newest post matches neither of them, provided the newest post
                    // before this test matched neither.
                    text.Text = new string('長', 141);
                    send.PerformClick();
                    text.Text = "";
                    send.PerformClick();
                    string newest = api.GetHomeTimeline(1)[0].TweetedStatus.Text;
                    Assert.NotEqual("", newest);
                    Assert.NotEqual(new string('長', 141), newest);

                    // The Guid keeps the text unique across runs against the same data. The
                    // ampersand, angle brackets and percent sign check that the text comes back
                    // unaltered.
                    string status = "投稿 & <テスト> 100% " + Guid.NewGuid();
                    text.Text = status;
                    send.PerformClick();
                    // After a successful send the box clears its text and hides itself, and the
                    // post is the newest on the timeline.
                    Assert.Equal("", text.Text);
                    Assert.False(box.Visible);
                    Assert.Equal(status, api.GetHomeTimeline(1)[0].TweetedStatus.Text);
                }
            });
        }
    }
}
