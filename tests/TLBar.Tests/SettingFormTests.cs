/*
 * Drives the settings dialog of a running bar from inside the dialog's own modal loop, then checks
 * what each button leaves in the bar, in the shared CommonData and in the saved settings. Each
 * test resets the settings, starts a bar and calls OpenSettings. OpenSettings calls the bar's
 * private settings handler while a DialogDriver timer watches for open dialogs. The test's action
 * is posted onto the settings dialog, and nested dialogs such as the font picker or the PIN dialog
 * are answered by later timer ticks. The asserts after each OpenSettings call rely on that call
 * returning once the dialog has closed.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static TLBar.Tests.TestSupport;

namespace TLBar.Tests
{
    public class SettingFormTests
    {
        /// <summary>
        /// The same singleton the bar fills and Reset clears; the tests read its FloatingTexts and
        /// TweetList after the dialog has gone.
        /// </summary>
        CommonData data = CommonData.Instance;

        /// <summary>
        /// Opens 設定 on the bar and hands the dialog to the action once; the dialogs that it opens
        /// in turn go to otherDialog.
        /// </summary>
        static void OpenSettings(MainForm bar, Action<SettingForm> action, Action<Form> otherDialog = null)
        {
            // The timer ticks every 100 ms for as long as the dialog stays open, so without this
            // flag the action would be posted again on every tick. The flag is local, so each
            // OpenSettings call acts once on its own dialog.
            bool done = false;
            using (new DialogDriver(dialog =>
            {
                SettingForm form = dialog as SettingForm;
                if (form != null && !done)
                {
                    done = true;
                    // The action is posted rather than run inside the tick, so the tick handler
                    // returns first and the action runs from the dialog's message loop. A modal
                    // dialog that the action opens is then still seen and answered by later ticks.
                    form.BeginInvoke(new Action(() => action(form)));
                }
                else if (form == null && otherDialog != null)
                {
                    // Only dialogs that are not a SettingForm reach otherDialog; a SettingForm
                    // seen after the first is left alone.
                    otherDialog(dialog);
                }
                // This runs for every modal dialog on every tick but acts only on an OAuthForm2,
                // so a sign-in started from the dialog is answered without the test's help.
                EnterPin(dialog);
            }))
            {
                // appliSetting is private and is reached by reflection. The driver is disposed
                // only after the call returns, so its timer covers the whole time the dialog is
                // up.
                Call(bar, "appliSetting");
            }
        }

        /// <summary>
        /// The name must match a field on SettingForm; otherwise GetField yields null and the read
        /// throws.
        /// </summary>
        static T Control<T>(SettingForm form, string name)
        {
            return Field<T>(form, name);
        }

        /// <summary>
        /// Picks IPAGothic in the font dialog and presses OK.
        /// </summary>
        static void ChooseIpaGothic(Form fontDialog)
        {
            // First throws if no list box holds the named font, so this test needs that font
            // installed where it runs.
            fontDialog.Controls.OfType<ListBox>().First(list => list.Items.Contains("IPAGothic")).SelectedItem = "IPAGothic";
            ((Button)fontDialog.AcceptButton).PerformClick();
        }

        [Fact]
        public void Ok_AppliesAndSavesTheValues_AndCancelChangesNothing()
        {
            OnUiThread(() =>
            {
                Reset();
                MainForm bar = StartBar();
                try
                {
                    // The floating text exists only after the first reload; its width is kept so
                    // it can be compared after OK.
                    Assert.True(Pump(() => data.FloatingTexts.Count > 0));
                    int width = data.FloatingTexts[0].Width;
                    decimal shown = 0;
                    string chosenFont = null;
                    OpenSettings(bar, form =>
                    {
                        // This is read before anything changes: a fresh start shows 75 in the
                        // opacity spinner.
                        shown = Control<NumericUpDown>(form, "numericOpacity").Value;
                        Control<TabControl>(form, "tabControl1").SelectedIndex = 2;
                        // This opens the font dialog modally; ChooseIpaGothic, passed below as
                        // otherDialog, picks the font from a tick and presses OK, so the label
                        // already shows the choice on the next line.
                        Control<Button>(form, "buttonFont").PerformClick();
                        chosenFont = Control<Label>(form, "labelFont").Text;
                        Control<NumericUpDown>(form, "numericOpacity").Value = 50;
                        Control<CheckBox>(form, "checkTopMost").Checked = false;
                        Control<NumericUpDown>(form, "numericReloadPeriod").Value = 30;
                        // Index 4 is saved as eIconViewMode.None, as the last assert of this round
                        // checks.
                        Control<ComboBox>(form, "comboIcon").SelectedIndex = 4;
                        Control<Button>(form, "buttonOK").PerformClick();
                    }, ChooseIpaGothic);
                    Assert.Equal(75, shown);
                    Assert.StartsWith("IPAGothic", chosenFont);
                    Assert.Equal("IPAGothic", Field<System.Drawing.Font>(bar, "textFont").Name);
                    // The spinner's 50 becomes an Opacity of 0.5 on the bar, compared to two
                    // decimal places.
                    Assert.Equal(0.5, bar.Opacity, 2);
                    Assert.False(bar.TopMost);
                    Assert.True(data.FloatingTexts[0].Width < width);
                    // Reload rereads the persisted values, so these checks see what OK saved and
                    // not only what is held in memory.
                    Properties.Settings.Default.Reload();
                    Assert.Equal(50, Properties.Settings.Default.Opacity);
                    Assert.Equal(30, Properties.Settings.Default.ReloadPeriod);
                    Assert.Equal("IPAGothic", Properties.Settings.Default.TextFont.Name);
                    Assert.Equal((int)MainForm.eIconViewMode.None, Properties.Settings.Default.IconViewMode);

                    string keptFont = null;
                    // The second round cancels both the font dialog and the settings dialog: the
                    // opacity stays 0.5 and the label still shows the font chosen in the first
                    // round.
                    OpenSettings(bar, form =>
                    {
                        Control<NumericUpDown>(form, "numericOpacity").Value = 20;
                        Control<TabControl>(form, "tabControl1").SelectedIndex = 2;
                        Control<Button>(form, "buttonFont").PerformClick();
                        keptFont = Control<Label>(form, "labelFont").Text;
                        Control<Button>(form, "buttonCancel").PerformClick();
                    }, fontDialog => ((Button)fontDialog.CancelButton).PerformClick());
                    Assert.Equal(0.5, bar.Opacity, 2);
                    Assert.Equal(chosenFont, keptFont);
                }
                finally
                {
                    Quit(bar);
                }
            });
        }

        [Fact]
        public void Apply_AppliesWithoutClosing()
        {
            OnUiThread(() =>
            {
                Reset();
                MainForm bar = StartBar();
                try
                {
                    double applied = 0;
                    bool open = false;
                    OpenSettings(bar, form =>
                    {
                        Control<NumericUpDown>(form, "numericOpacity").Value = 40;
                        Control<Button>(form, "buttonApply").PerformClick();
                        // This is read while the dialog is still open, so a value of 0.4 shows
                        // that Apply took effect without closing it.
                        applied = bar.Opacity;
                        open = form.Visible;
                        // Cancel here only closes the dialog so that OpenSettings returns; nothing
                        // checks the opacity afterwards.
                        Control<Button>(form, "buttonCancel").PerformClick();
                    });
                    Assert.Equal(0.4, applied, 2);
                    Assert.True(open);
                }
                finally
                {
                    Quit(bar);
                }
            });
        }

        [Fact]
        public void ChoosingAList_ShowsItsPosts_AndHomeBringsTheTimelineBack()
        {
            OnUiThread(() =>
            {
                Reset();
                MainForm bar = StartBar();
                try
                {
                    OpenSettings(bar, form =>
                    {
                        // With the list mode and the first list chosen, OK reloads the timeline
                        // from that list. The asserts below expect every post to come from the
                        // list member, and the list's id to be saved.
                        Control<RadioButton>(form, "radioList").Checked = true;
                        Control<ComboBox>(form, "comboLists").SelectedIndex = 0;
                        Control<Button>(form, "buttonOK").PerformClick();
                    });
                    Assert.NotEmpty(data.TweetList);
                    Assert.All(data.TweetList, t => Assert.Equal("keijiban", t.Status.TweetedStatus.User.Screen_name));
                    Assert.Equal("5001", Properties.Settings.Default.FilterListId);

                    OpenSettings(bar, form =>
                    {
                        Control<RadioButton>(form, "radioHome").Checked = true;
                        Control<Button>(form, "buttonOK").PerformClick();
                    });
                    // Back in home mode, a post from a user outside the list appears again, which
                    // a list-only timeline would not hold.
                    Assert.Contains(data.TweetList, t => t.Status.TweetedStatus.User.Screen_name == "scroll_jiro");
                }
                finally
                {
                    Quit(bar);
                }
            });
        }

        [Fact]
        public void SigningInAgain_ShowsTheNewUser_AndTheBarReloadsTheHomeTimeline()
        {
            OnUiThread(() =>
            {
                Reset();
                // The bar starts with another user's keys, so the label shows that user before the
                // new sign-in and the PIN user after it.
                Properties.Settings.Default.AccessToken = "1002-hanako-token";
                Properties.Settings.Default.AccessTokenSecret = "hanako-token-secret";
                Properties.Settings.Default.Save();
                MainForm bar = StartBar();
                try
                {
                    string before = null, after = null;
                    OpenSettings(bar, form =>
                    {
                        before = Control<Label>(form, "labelUser").Text;
                        Control<TabControl>(form, "tabControl1").SelectedIndex = 1;
                        // buttonAuth opens the PIN dialog modally. OpenSettings's driver answers
                        // it through EnterPin, so the user label is already updated when the click
                        // returns.
                        Control<Button>(form, "buttonAuth").PerformClick();
                        after = Control<Label>(form, "labelUser").Text;
                        Control<Button>(form, "buttonCancel").PerformClick();
                    });
                    Assert.StartsWith("掲示板花子", before);
                    Assert.StartsWith("電光太郎", after);
                    // The PIN user's keys stay in the settings even though the dialog itself was
                    // cancelled.
                    Assert.Equal(Token, Properties.Settings.Default.AccessToken);
                    // filterMode is private and is read by reflection; after the new sign-in the
                    // bar is in home mode and has posts again.
                    Assert.Equal(MainForm.eFilterMode.Home, Field<MainForm.eFilterMode>(bar, "filterMode"));
                    Assert.NotEmpty(data.TweetList);
                }
                finally
                {
                    Quit(bar);
                }
            });
        }

        [Fact]
        public void ValuesOutOfRange_ReachTheSettingsWithinRange()
        {
            OnUiThread(() =>
            {
                Reset();
                // These saved values lie outside the dialog's ranges. Pressing OK without touching
                // anything saves 10 for the stored 1 and 100 for the stored 1000.
                Properties.Settings.Default.ReloadPeriod = 1;
                Properties.Settings.Default.RepeatCount = 1000;
                Properties.Settings.Default.Save();
                MainForm bar = StartBar();
                try
                {
                    OpenSettings(bar, form => Control<Button>(form, "buttonOK").PerformClick());
                    Assert.Equal(10, Properties.Settings.Default.ReloadPeriod);
                    Assert.Equal(100, Properties.Settings.Default.RepeatCount);
                }
                finally
                {
                    Quit(bar);
                }
            });
        }
    }
}
