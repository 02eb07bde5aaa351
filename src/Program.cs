/*
 * Starts the application: turns on visual styles, then runs MainForm's message loop on an STA
 * thread until that form closes.
 */
using System;
using System.Windows.Forms;

namespace TLBar
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイント
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
