using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using TLBar.Twitter;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TLBar.Tests
{
    /// <summary>
    /// The tests talk to the Twitter API stand-in that TWITTER_API_BASE points at (.ci/run starts
    /// it with stubs/TwitterStandIn/data.json).
    /// </summary>
    static class TestSupport
    {
        // The keys of the example data file's PIN user.
        public const string Token = "1001-taro-token";
        public const string TokenSecret = "taro-token-secret";

        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        static readonly BlockingCollection<Action> uiWork = new BlockingCollection<Action>();

        static TestSupport()
        {
            // An exception in an event handler fails the test instead of opening a dialog.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
            Thread ui = new Thread(() =>
            {
                foreach (Action work in uiWork.GetConsumingEnumerable())
                    work();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
        }

        /// <summary>
        /// Runs a test on the one thread that all the tests' windows live on, as a program's
        /// windows live on its main thread; Mono's X11 driver crashes when other threads pump
        /// their messages.
        /// </summary>
        public static void OnUiThread(Action test)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                uiWork.Add(() =>
                {
                    try
                    {
                        test();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Settings back at their defaults as on a first start, signed in as the PIN user or not
        /// at all, and the shared lists empty.
        /// </summary>
        public static void Reset(bool signedIn = true)
        {
            Properties.Settings s = Properties.Settings.Default;
            s.Reset();
            // Room for the posts that earlier runs against the same stand-in have added.
            s.ReloadCount = 200;
            if (signedIn)
            {
                s.AccessToken = Token;
                s.AccessTokenSecret = TokenSecret;
                s.UserId = "1001";
                s.ScreenName = "denko_taro";
            }
            s.Save();
            CommonData.Instance.FloatingTexts.Clear();
            CommonData.Instance.TweetList.Clear();
        }

        /// <summary>
        /// Keeps the message loop going until the condition holds; false on time-out.
        /// </summary>
        public static bool Pump(Func<bool> condition, int milliseconds = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                    return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        public static void Wait(int milliseconds)
        {
            Pump(() => false, milliseconds);
        }

        /// <summary>
        /// Opens the bar as Program does and waits for its first reload.
        /// </summary>
        public static MainForm StartBar()
        {
            MainForm form = new MainForm();
            form.Show();
            Pump(() => CommonData.Instance.TweetList.Count > 0);
            return form;
        }

        public static void Quit(Form form)
        {
            form.Close();
            Assert.True(Pump(() => form.IsDisposed), "the window did not close");
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, Any).GetValue(target);
        }

        public static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, Any).Invoke(target, args);
        }

        /// <summary>
        /// The PIN that the stand-in's authorize page shows.
        /// </summary>
        public static string PinFor(string authorizeUrl)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = System.Text.Encoding.UTF8;
                return Regex.Match(client.DownloadString(authorizeUrl), "<code>(\\d+)</code>").Groups[1].Value;
            }
        }

        /// <summary>
        /// Answers the PIN dialog with the PIN of its page.
        /// </summary>
        public static void EnterPin(Form dialog)
        {
            OAuthForm2 oauth = dialog as OAuthForm2;
            if (oauth != null)
            {
                oauth.Pin_Text = PinFor(oauth.AuthorizeUrl_Text);
                oauth.DialogResult = DialogResult.OK;
            }
        }
    }

    /// <summary>
    /// Acts on the dialogs that open while a test waits in a modal loop: each message box is
    /// noted by its caption and closed, any other modal dialog is handed to the test's action.
    /// </summary>
    sealed class DialogDriver : IDisposable
    {
        readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        public readonly List<string> Captions = new List<string>();

        public DialogDriver(Action<Form> onDialog = null)
        {
            timer.Tick += (s, e) =>
            {
                foreach (Form form in new ArrayList(Application.OpenForms))
                {
                    if (form.GetType().Name == "MessageBoxForm")
                    {
                        Captions.Add(form.Text);
                        form.Close();
                    }
                    else if (form.Modal && form.Visible && onDialog != null)
                    {
                        onDialog(form);
                    }
                }
            };
            timer.Start();
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
