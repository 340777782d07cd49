/*
 * Drives launcher startup in a fixed order: the .NET 4.5 probe, then an update offer when the
 * server reports a newer version, then serial registration when serial.dat is absent, and finally
 * the modal main window. Main returns early, ending the program, when the probe fails, when the
 * updater starts, or when registration is canceled.
 */
using System;
using Launcher.AutoUpdate;
using System.IO;
using System.Windows;

namespace Launcher
{
    /// <summary>
    /// The four digit constants are joined into the version that CheckVersion compares with the
    /// server, e.g. "5"+"0"+"1"+"6" gives 5016. VersionKey parses the same joined constants.
    /// </summary>
    internal class Version
    {
        public const string VersionNumber0 = "5";
        public const string VersionNumber1 = "0";
        public const string VersionNumber2 = "1";
        public const string VersionNumber3 = "6";
        public static int VersionKey
        {
            get;
            private set;
        }
        /// <summary>
        /// Const fields are inlined by the compiler, so reading VersionNumber0 to VersionNumber3
        /// elsewhere never triggers this constructor; only VersionKey does.
        /// </summary>
        static Version()
        {
            VersionKey = int.Parse(VersionNumber0 + VersionNumber1 + VersionNumber2 + VersionNumber3);
        }
    }

    internal class Defines
    {
        public const string SerialFilePath = "serial.dat";
    }

    /// <summary>
    /// アプリケーションの機能を提供することを目的としたクラス
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// 現在のスレッドのManagedThreadID(.net framework4.5の有無の確認用)
        /// </summary>
        internal static int ThreadID;

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです
        /// </summary>
        [STAThread]
        private static void Main()
        {
            if (!Check45())
            {
                MessageBox.Show(".net framework4.5がインストールされていません。\nマニュアルを確認し、インストールするようお願いします。");
                return;
            }

            // update check
            {
                bool hasNewVersion;
                if (UpdateChecker.CheckVersion(out hasNewVersion))
                {
                    // 更新があれば
                    if (hasNewVersion)
                    {
                        if (MessageBox.Show("更新を見つけました。最新版に更新しますか?\n初回起動時は更新しないと正しく遊べません。", "アップデート情報", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            var res = UpdateChecker.StartUpdater();

                            // Only a successful launch ends the launcher. Used and Failed fall
                            // through to the message and then to normal startup, as does answering
                            // No.
                            if (res == UpdateCheckerErrorType.OK)
                            {
                                return;
                            }
                            MessageBox.Show("自動更新に失敗しました。\n再度試していただくか、公式Webサイトを見て手動で更新をお願いします。");
                        }

                    }
                }
            }

            // シリアルを問うかどうか
            if (File.Exists(Defines.SerialFilePath))
            {

            }
            else
            {
                var serial = new Serial();

                serial.ShowDialog();

                // IsCanceled starts true, so closing the dialog any way other than a successful
                // registration exits here.
                if (serial.IsCanceled) return;
            }

            // MainWindow開始
            var window = new MainWindow();
            window.ShowDialog();
        }

        public static bool Check45()
        {
            try
            {
                ThreadID = System.Environment.CurrentManagedThreadId;
            }
            catch (Exception)
            {
                // Any exception while reading Environment.CurrentManagedThreadId, a property
                // introduced in .NET Framework 4.5, is taken to mean the framework is absent.
                return false;
            }

            return true;
        }
    }
}
