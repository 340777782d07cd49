/*
 * Tests UpdateChecker's version check and updater launch, each inside a fresh temporary working
 * directory that the constructor enters and Dispose leaves and deletes. Version tests serve a
 * single HTTP reply from a local HttpListener and point the UpdateUrl setting at it. Updater tests
 * lay out files under an Updater folder, then check which copies appear in the working directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Launcher.AutoUpdate;
using Xunit;

namespace Launcher.Tests
{
    /// <summary>
    /// Each test runs in a temporary working directory of its own. All tests that change the
    /// working directory stay in this class, so xunit never runs them in parallel.
    /// </summary>
    public class UpdateCheckerTests : IDisposable
    {
        private const string UpdaterDir = @"Updater\";

        private readonly string oldDirectory = Environment.CurrentDirectory;
        /// <summary>
        /// A random name under the temp path, so each test instance gets its own empty directory.
        /// </summary>
        private readonly string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public UpdateCheckerTests()
        {
            Directory.CreateDirectory(directory);
            Environment.CurrentDirectory = directory;
        }

        public void Dispose()
        {
            // The working directory is restored before the delete, so the process is not left
            // inside a removed folder.
            Environment.CurrentDirectory = oldDirectory;
            Directory.Delete(directory, true);
        }

        [Theory]
        [InlineData("5017", true)]
        [InlineData("5016", false)]
        [InlineData("50170", false)]
        public void CheckVersionComparesTheServersVersion(string served, bool expected)
        {
            using (var listener = new HttpListener())
            {
                var port = FreePort();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                listener.Start();
                // Answers only the first request, whatever its path, with the served text as the
                // whole body.
                listener.BeginGetContext(result =>
                {
                    var context = listener.EndGetContext(result);
                    var body = Encoding.UTF8.GetBytes(served);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }, null);
                Properties.Settings.Default["UpdateUrl"] = "http://127.0.0.1:" + port + "/version.txt";

                bool hasNewVersion;
                // With a reply available, the check itself must succeed; only the comparison flag
                // varies, and it is true only for "5017".
                Assert.True(UpdateChecker.CheckVersion(out hasNewVersion));
                Assert.Equal(expected, hasNewVersion);
            }
        }

        [Fact]
        public void CheckVersionDeletesUpdaterCopiesAndFailsWithNoServer()
        {
            // Empty files named like the updater copies, so the test can see CheckVersion remove
            // them even when the request fails.
            foreach (var f in UpdateChecker.UpdaterFiles) File.WriteAllText(f, "");
            // The probed port has already been released, so nothing listens there and the request
            // fails.
            Properties.Settings.Default["UpdateUrl"] = "http://127.0.0.1:" + FreePort() + "/version.txt";

            bool hasNewVersion;
            Assert.False(UpdateChecker.CheckVersion(out hasNewVersion));
            Assert.False(hasNewVersion);
            foreach (var f in UpdateChecker.UpdaterFiles) Assert.False(File.Exists(f));
        }

        [Fact]
        public void StartUpdaterCopiesTheFilesAndStartsTheFirst()
        {
            Directory.CreateDirectory(UpdaterDir);
            var script = Path.Combine(UpdaterDir, UpdateChecker.UpdaterFiles[0]);
            File.WriteAllText(script, "#!/bin/sh\ntouch started\n");
            // The script needs the execute bit to start as a process; when it runs, it creates
            // "started" in the working directory.
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            File.WriteAllText(Path.Combine(UpdaterDir, UpdateChecker.UpdaterFiles[1]), "");
            File.WriteAllText(Path.Combine(UpdaterDir, UpdateChecker.UpdaterFiles[2]), "");

            Assert.Equal(UpdateCheckerErrorType.OK, UpdateChecker.StartUpdater());
            foreach (var f in UpdateChecker.UpdaterFiles) Assert.True(File.Exists(f));
            // The started process runs independently, so this polls up to 100 × 50 ms = 5 s.
            for (var i = 0; i < 100 && !File.Exists("started"); i++) Thread.Sleep(50);
            Assert.True(File.Exists("started"));
        }

        [Fact]
        public void StartUpdaterWithAFileMissingFailsAndCopiesNothing()
        {
            Directory.CreateDirectory(UpdaterDir);
            // Only the first two of the three updater files exist here.
            File.WriteAllText(Path.Combine(UpdaterDir, UpdateChecker.UpdaterFiles[0]), "");
            File.WriteAllText(Path.Combine(UpdaterDir, UpdateChecker.UpdaterFiles[1]), "");

            Assert.Equal(UpdateCheckerErrorType.Failed, UpdateChecker.StartUpdater());
            foreach (var f in UpdateChecker.UpdaterFiles) Assert.False(File.Exists(f));
        }

        private static int FreePort()
        {
            // Port 0 makes the OS pick a free port; stopping the probe releases it for the caller.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
