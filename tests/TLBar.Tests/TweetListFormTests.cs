/*
 * Builds TweetListForm and AboutBox1 without a bar and checks what they display. The list test
 * fills CommonData.TweetList by hand with Post, opens the form and reads cells by column key
 * through Cell. It then adds a post and calls TweetListUpdate directly, and opens the detail form
 * from the list's context menu. The about test reads the labels of a dialog that is never shown.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TLBar.Twitter;
using Xunit;
using static TLBar.Tests.TestSupport;

namespace TLBar.Tests
{
    public class TweetListFormTests
    {
        /// <summary>
        /// Every field the list and the detail form read is filled. The display name is the screen
        /// name plus a suffix, and the detail label shows it with the screen name in brackets.
        /// </summary>
        static Tweet Post(string id, string user, bool notYetRead, bool canErase)
        {
            var author = new TwitterStatus.UserStatus() { ID = user, Name = user + "さん", Screen_name = user, ProfileImageUrl = "" };
            return new Tweet()
            {
                NotYetRead = notYetRead,
                CanErase = canErase,
                Status = new TwitterStatus()
                {
                    TweetedStatus = new TwitterStatus.TweetStatus()
                    {
                        ID = id, Created_at = new DateTime(2026, 12, 1, 9, 0, 0), User = author, Text = "本文" + id,
                        Source = "<a href=\"http://client.example/\">SampleClient</a>"
                    }
                }
            };
        }

        /// <summary>
        /// Columns are found by key, so these checks do not depend on column order. A missing key
        /// gives -1 from IndexOfKey, and the indexer then throws.
        /// </summary>
        static string Cell(ListView view, ListViewItem item, string column)
        {
            return item.SubItems[view.Columns.IndexOfKey(column)].Text;
        }

        [Fact]
        public void List_ShowsNewestFirstWithMarks_HighlightsTheUser_FollowsNewPosts_AndOpensTheDetail()
        {
            OnUiThread(() =>
            {
                Reset();
                CommonData.Instance.TweetList.Add(Post("1", "alice", false, true));
                CommonData.Instance.TweetList.Add(Post("2", "bob", false, false));
                CommonData.Instance.TweetList.Add(Post("3", "alice", true, false));
                using (TweetListForm list = new TweetListForm())
                {
                    list.Show();
                    ListView view = Field<ListView>(list, "listView1");
                    var items = view.Items.Cast<ListViewItem>().ToList();
                    // The posts are added in the order 1, 2, 3 but listed newest first. The mark
                    // cell follows NotYetRead or CanErase, and holds a full-width space when
                    // neither flag is set.
                    Assert.Equal(new[] { "3", "2", "1" }, items.Select(i => Cell(view, i, "id")));
                    Assert.Equal(new[] { "未", "　", "削" }, items.Select(i => Cell(view, i, "mark")));
                    // The source cell holds the anchor's text and source_url holds its href, both
                    // taken from the HTML in Source.
                    Assert.Equal("SampleClient", Cell(view, items[0], "source"));
                    Assert.Equal("http://client.example/", Cell(view, items[0], "source_url"));

                    items[2].Selected = true;
                    // DoEvents lets the selection event run. Selecting post 1 then marks both
                    // posts by its author, 1 and 3, not just the selected row.
                    Application.DoEvents();
                    Assert.Equal(new[] { "1", "0", "1" }, items.Select(i => Cell(view, i, "selected")));

                    CommonData.Instance.TweetList.Add(Post("4", "bob", true, false));
                    // TweetListUpdate is public and is called with this test as sender; the new
                    // post goes to the top of the list.
                    list.TweetListUpdate(this, EventArgs.Empty);
                    Assert.Equal("4", Cell(view, view.Items[0], "id"));

                    // The third context-menu entry opens the detail of the selected post 1. Single
                    // fails unless exactly one detail form is open.
                    view.ContextMenuStrip.Items[2].PerformClick();
                    TweetDetailForm detail = Application.OpenForms.OfType<TweetDetailForm>().Single();
                    try
                    {
                        // The detail form is placed 4 pixels to the right of the list's right
                        // edge.
                        Assert.Equal(list.Right + 4, detail.Left);
                        Assert.Equal("本文1", Field<TextBox>(detail, "textBox1").Text);
                        Assert.Equal("aliceさん (alice)", Field<Label>(detail, "labelName").Text);
                        Assert.Equal("09:00:00 via SampleClient", Field<LinkLabel>(detail, "linkLabel1").Text);
                    }
                    finally
                    {
                        // The using block disposes only the list, so the detail form is closed
                        // here even when an assert fails.
                        detail.Close();
                    }
                }
            });
        }

        [Fact]
        public void AboutBox_ShowsTheBuildFilesValues()
        {
            OnUiThread(() =>
            {
                using (AboutBox1 box = new AboutBox1())
                {
                    // These values come from the assembly's attributes, so they must change
                    // together with the build file.
                    Assert.Equal("TLBar", Field<Label>(box, "labelProductName").Text);
                    Assert.Equal("バージョン 1.0.0.0", Field<Label>(box, "labelVersion").Text);
                    Assert.Contains("TLBar Project", Field<Label>(box, "labelCopyright").Text);
                    Assert.Equal("TLBar Project", Field<Label>(box, "labelCompanyName").Text);
                    Assert.Equal("TLBar のバージョン情報", box.Text);
                }
            });
        }
    }
}
