/*
 * Handles the main window buttons. Two buttons start the 2D or 3D game executable from fixed
 * relative paths and wait for it to exit. One reopens the serial dialog, and one opens a fixed web
 * address in the default browser.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace Launcher
{
    /// <summary>
    /// mainwindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void btn_serial_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var serial = new Serial();
                // The dialog's outcome is ignored here, and any exception is swallowed.
                serial.ShowDialog();
            }
            catch
            {
            }
        }

        private void btn_dorsarex_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Process.Start with a URL relies on the shell to choose the browser, and failures
                // are silently ignored.
                Process.Start("http://www.circle.example/");
            }
            catch
            {
            }
        }

        private void launch_2d_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string AppName = "./thatd2d/TohoATD.exe";

                // The relative path resolves against the working directory, so starting the
                // launcher from elsewhere gives the not-found message.
                if (File.Exists(AppName))
                {
                    var proc = new Process();

                    proc.StartInfo.UseShellExecute = false;
                    proc.StartInfo.CreateNoWindow = true;
                    proc.StartInfo.FileName = AppName;
                    proc.Start();
                    // WaitForExit blocks the UI thread, so the launcher window does not respond
                    // until the game process ends.
                    proc.WaitForExit();
                    proc.Dispose();
                }
                else
                {
                    MessageBox.Show("実行ファイルが見つかりません。再インストールしてください。");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ゲームの起動に失敗しました。\n" + ex.Message);
            }
        }

        private void launch_3d_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string AppName = "./thatd3d/TohoATD3D.exe";

                if (File.Exists(AppName))
                {
                    var proc = new Process();

                    proc.StartInfo.UseShellExecute = false;
                    proc.StartInfo.CreateNoWindow = true;
                    proc.StartInfo.FileName = AppName;
                    // This is the same sequence as launch_2d_Click with only the executable path
                    // changed.
                    proc.Start();
                    proc.WaitForExit();
                    proc.Dispose();
                }
                else
                {
                    MessageBox.Show("実行ファイルが見つかりません。再インストールしてください。");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("ゲームの起動に失敗しました。\n" + ex.Message);
            }
        }
    }
}
