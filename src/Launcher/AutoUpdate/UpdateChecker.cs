/*
 * Runs the update handshake. CheckVersion first deletes updater copies left in the working
 * directory, then compares the built-in four-digit version with a four-digit number downloaded
 * from UpdateUrl. When the server number is higher, StartUpdater copies the Updater folder's files
 * into the working directory and starts the copy, so the next CheckVersion removes them. All paths
 * are relative, so both methods depend on the process working directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Launcher.AutoUpdate
{
    /// <summary>
    /// アップデートチェッカークラス
    /// </summary>
    internal class UpdateChecker
    {
        /// <summary>
        /// updaterのパス
        /// </summary>
        private const string UpdaterDir = @"Updater\";

        public static readonly string[] UpdaterFiles =
        {
            "thatdUpdater.exe",
            "thatdUpdater.exe.config",
            "UpdateDataExpander.dll"
        };

        /// <summary>
        /// アップデーターを起動
        /// </summary>
        /// <returns>UpdateCheckerErrorType.OK = 起動成功, UpdateCheckerErrorType.Used = アップデータが使用中, UpdateCheckerErrorType.Failed = 起動失敗</returns>
        public static UpdateCheckerErrorType StartUpdater()
        {
            // updaterの存在チェック
            if (!Directory.Exists(UpdaterDir))
            {
                return UpdateCheckerErrorType.Failed;
            }

            // Every listed file must exist before anything is copied, so a partial Updater folder
            // yields Failed and leaves the working directory untouched.
            if (UpdaterFiles.Any(f => !File.Exists(Path.Combine(UpdaterDir, f))))
            {
                return UpdateCheckerErrorType.Failed;
            }

            foreach (var f in UpdaterFiles)
            {
                try
                {
                    File.Copy(Path.Combine(UpdaterDir, f), f, true);
                }
                catch
                {
                    // Any copy exception is reported as Used, not Failed, and files copied earlier
                    // in the loop stay overwritten.
                    return UpdateCheckerErrorType.Used;
                }
            }

            try
            {
                // This starts the copy in the working directory, not the file inside Updater\.
                Process.Start(UpdaterFiles[0]);
            }
            catch
            {
                return UpdateCheckerErrorType.Failed;
            }

            return UpdateCheckerErrorType.OK;
        }

        /// <summary>
        /// 最新バージョンかどうかをチェック
        /// </summary>
        /// <param name="hasNewVersion">[out] 更新版があるかどうか</param>
        /// <returns>問題がなければtrue。問題あればfalse</returns>
        public static bool CheckVersion(out bool hasNewVersion)
        {
            // 直前に更新していたらdeleteしておく。
            foreach (var f in UpdaterFiles.Where(File.Exists))
            {
                try
                {
                    File.Delete(f);
                }
                catch (Exception e)
                {
                    // A delete failure is only logged, so that copy stays until a later
                    // CheckVersion call.
                    Console.Error.WriteLine(e.ToString());
                }
            }

            // デフォルトのバージョンを取得
            var curVer = string.Empty;
            curVer += Version.VersionNumber0;
            curVer += Version.VersionNumber1;
            curVer += Version.VersionNumber2;
            curVer += Version.VersionNumber3;
            // With the current constants curVer is "5016"; if the four digits did not form exactly
            // four characters, the network check would be skipped and success reported with no
            // update.
            if (!Regex.Match(curVer, "^[0-9]{4}$").Success)
            {
                hasNewVersion = false;
                return true;
            }

            // サーバからバージョン情報をダウンロード
            var client = new WebClient();
            hasNewVersion = false;

            try
            {
                var cred = new CredentialCache();
                client.Credentials = cred;
                var data = client.DownloadData(Properties.Settings.Default.UpdateUrl);

                // 文字列化
                var version = Encoding.UTF8.GetString(data);

                // フォーマットチェック
                if (Regex.Match(version, "^[0-9]{4}$").Success)
                {
                    // 数値化
                    int serverVerN = int.Parse(version);
                    int clientVerN = int.Parse(curVer);

                    // For example, server body "5017" gives 5016 < 5017, so true; "5016", a lower
                    // number, or a body failing the format check leaves false while the method
                    // still returns true.
                    hasNewVersion = clientVerN < serverVerN;
                }

                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);

                // ネットワークアクセス不可能
                hasNewVersion = false;
                // Any download or parse exception is written to standard output and reported as
                // false, which Main treats as no update.
                return false;
            }
            finally
            {
                client.Dispose();
            }
        }
    }

    internal enum UpdateCheckerErrorType
    {
        OK,

        Used,

        Failed,
    }
}
