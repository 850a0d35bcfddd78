/*
 * Installs the program by writing an embedded executable to a path taken from the first
 * command-line argument, after forcing running processes named UNotepad to exit. Clicking OK runs
 * Install, which disables the button, resolves the path, kills processes until none remain,
 * replaces the file with the resource bytes, fills the progress bar, waits two seconds and closes
 * the window. Exceptions from Install are logged to the list box and re-enable OK so the user can
 * retry.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace UNotepad_Setup
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    /// 
    public partial class MainWindow : Window
    {
        private string InstallPath
        {
            get;
            set;
        }

        public MainWindow()
        {
            InitializeComponent();
        }

        void Log(string text)
        {
            ListBox_Information.Items.Add(new ListBoxItem() {
                Content = text
            });
        }

        /// <summary>
        /// パラメーターを指定し場合
        /// </summary>
        void CheckCommandLineArgs()
        {
            // コマンドライン引数の受け取り
            string[] cArg = Environment.GetCommandLineArgs();

            // コマンドライン引数が存在するとき
            if(cArg.Length > 1)
            {
                // Only the first argument after the executable path is examined; any further
                // arguments are ignored.
                string cArgSt = cArg[1];
                // 引数
                //-path="相対パス"
                if (Regex.IsMatch(cArgSt,Regex.Escape("-path="), RegexOptions.IgnoreCase))
                {
                    // Every "-path=" occurrence is removed case-insensitively, not just a leading
                    // one, so "-PATH=C:\a\UNotepad.exe" yields "C:\a\UNotepad.exe".
                    InstallPath = Regex.Replace(cArgSt, Regex.Escape("-path="), "", RegexOptions.IgnoreCase);
                }
                else
                {
                    // This relative default resolves against the current working directory.
                    InstallPath = @".\UNotepad.exe";
                }
            }
            else
            {
                InstallPath = @".\UNotepad.exe";
            }
        }

        /// <summary>
        /// UNotepadプロセスを終了する。
        /// </summary>
        private async Task KillUNotepadProcess()
        {
            var res = Process.GetProcessesByName("UNotepad");

            ListBox_Information.Items.Clear();

            foreach (var p in res)
            {
                try
                {
                    // Each process waits one second before its kill, so two processes make a pass
                    // last about two seconds; kill failures are swallowed and left to the caller's
                    // re-check.
                    await Task.Delay(1000);
                    p.Kill();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// UNotepadのインストールを開始
        /// </summary>
        private async Task Install()
        {
            ButtonOK.IsEnabled = false;
            ProgressBar_InstallProgress.IsIndeterminate = true;

            CheckCommandLineArgs();

            TextBlock_Content.Text = "Waiting for closing all UNotepad processes...";

            // A process that can never be killed keeps this loop running indefinitely.
            while (Process.GetProcessesByName("UNotepad").Length != 0)
            {
                await KillUNotepadProcess();
            }

            //プログレスバーの進捗部分をどこまで進めるか
            ProgressBar_InstallProgress.IsIndeterminate = false;
            TextBlock_Content.Text = "Installing UNotepad";

            Log("Starting Installing UNotepad...");

            //プログラムをファイルに出力
            if (File.Exists(InstallPath))
            {
                File.Delete(InstallPath);
            }
            File.WriteAllBytes(InstallPath, Properties.Resources.UNotepad);

            ProgressBar_InstallProgress.Value = ProgressBar_InstallProgress.Maximum;

            await Task.Delay(2000);

            //終了
            Close();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private async void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await Install();
            }
            catch (Exception ex)
            {
                // The window stays open, so the error remains visible beside the log.
                Log(ex.Message);
                ButtonOK.IsEnabled = true;
            }
        }
    }
}
