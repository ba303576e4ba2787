/*
 * Tests LF_Update_List's updater against a local copy of the version 2.0 update. UpdateServer
 * builds the update folder (icons, 36 backgrounds, three programs copied from the test output,
 * EULA, config and settings) and serves it over http on port 80 and https on port 443. xUnit
 * shares one UpdateServer across all tests of UpdateTests. Each test makes a 1.x drive with
 * OldDrive and runs Form1 under a Recorder context, with a User answering "Yes". It then checks
 * the drive, the closing message, the status label and the progress bar. Two tests also look at
 * what the update mails and what it writes to Error_Log.gp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LF_Update_List;
using Xunit;

namespace GranitePortable.Tests
{
    /// <summary>
    /// A made update folder served at http://downloads.example/update/files1500/ and over https (a
    /// hosts line points the name at 127.0.0.1).
    /// </summary>
    public sealed class UpdateServer : IDisposable
    {
        /// <summary>
        /// Each name is served as Icons/&lt;name&gt;.ico holding "&lt;name&gt; icon"; the update
        /// test compares the drive's copies with that text.
        /// </summary>
        public static readonly string[] Icons = { "Documents", "Downloads", "GP_Folder", "Icon", "Music", "Pictures", "Videos" };

        /// <summary>
        /// The 18 colours give 36 files: "Red" yields "Default - Red.jpg" and "Default - Red -
        /// Menu.jpg". Each file holds its own name.
        /// </summary>
        public static readonly string[] Backgrounds = new[] { "Black", "Brown", "Cyan", "Fuchsia", "Gold", "Gray", "Green", "Indigo", "Lime", "Orange", "Pink", "Purple", "Red", "Sand", "Teal", "White", "Yellow", "Blue" }
            .SelectMany(color => new[] { "Default - " + color + ".jpg", "Default - " + color + " - Menu.jpg" }).ToArray();

        /// <summary>
        /// The update tests compare drive files byte for byte with the files here. One test renames
        /// the launcher here for a while, which every test sharing the fixture would see.
        /// </summary>
        public readonly string Files;
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly Server server;
        private readonly Server https;

        public UpdateServer()
        {
            // The server root is the folder one level above update, so the files are served under
            // the path update/files1500/.
            Files = Path.Combine(folder, "update/files1500");
            Directory.CreateDirectory(Path.Combine(Files, "Icons"));
            Directory.CreateDirectory(Path.Combine(Files, "Background"));
            foreach (string icon in Icons)
            {
                File.WriteAllText(Path.Combine(Files, "Icons", icon + ".ico"), icon + " icon");
            }
            foreach (string background in Backgrounds)
            {
                File.WriteAllText(Path.Combine(Files, "Background", background), background);
            }
            foreach (string program in new[] { "Granite Portable Shield.exe", "Granite Portable Launcher.exe", "GP_Uninstall.exe" })
            {
                // Copied from the test output folder, so the build must place these three programs
                // there.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, program), Path.Combine(Files, program));
            }
            File.WriteAllText(Path.Combine(Files, "EULA.txt"), "licence 2.0");
            File.WriteAllText(Path.Combine(Files, "Granite Portable Shield.exe.config"), "<configuration />");
            // After an update, the drive's settings.gp must hold this marker text.
            File.WriteAllText(Path.Combine(Files, "settings.gp"), "settings 2.0");
            server = new Server(80, "-m http.server 80 --bind 127.0.0.1 --directory \"" + folder + "\"");
            // https_server.py is looked up in the test output folder, which is Server's working
            // directory, and serves the same root.
            https = new Server(443, "https_server.py \"" + folder + "\"");
        }

        public void Dispose()
        {
            // Both servers are stopped before their root folder is deleted.
            server.Dispose();
            https.Dispose();
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// The UI thread's context, recording what the callbacks posted to it throw.
    /// </summary>
    sealed class Recorder : SynchronizationContext
    {
        /// <summary>
        /// Every exception caught in a posted callback, in order.
        /// </summary>
        public readonly List<Exception> Thrown = new List<Exception>();
        /// <summary>
        /// Made on the thread that later calls Application.Run, so posts reach that thread's
        /// message loop.
        /// </summary>
        private readonly WindowsFormsSynchronizationContext ui = new WindowsFormsSynchronizationContext();

        /// <summary>
        /// Only Post is wrapped. Send keeps the base behaviour of running the callback directly, so
        /// its exceptions still propagate.
        /// </summary>
        public override void Post(SendOrPostCallback callback, object state)
        {
            ui.Post(delegate
            {
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    Thrown.Add(e);
                }
            }, state);
        }
    }

    public class UpdateTests : IClassFixture<UpdateServer>
    {
        /// <summary>
        /// The 1.x vault sits at the drive root with a braced suffix. After the update it must be
        /// gone and its files must be in Vault.
        /// </summary>
        private const string OldVault = "Vault.{2559a1f2-21d7-11d4-bdaf-00c04f60b9f0}";
        private readonly UpdateServer update;

        public UpdateTests(UpdateServer update)
        {
            this.update = update;
        }

        /// <summary>
        /// A drive holding a 1.x install.
        /// </summary>
        private static Drive OldDrive(string shareusagedata, bool errorLog = true, bool vault = true)
        {
            Drive drive = new Drive("Granite Portable/Settings/Background");
            drive.Write("Granite Portable/Settings/settings.gp", "1\n2\n3\n4\n5\n6\nshareusagedata=" + shareusagedata + "\n");
            if (errorLog)
            {
                drive.Write("Granite Portable/Settings/Error_Log.gp", "Error 000001 from the old version\n");
            }
            if (vault)
            {
                drive.Write(OldVault + "/secret.txt", "kept");
            }
            return drive;
        }

        /// <summary>
        /// Runs the updater as its Main does, answering "Yes" and then the closing message, and
        /// checks how it ended and that nothing it did at the end, such as starting the launcher, threw.
        /// </summary>
        private static void Update(string message = "Update Complete!", string status = "Complete", int progress = 100)
        {
            // Mono swallows what a handler posted to the UI thread throws, such as a failed start of
            // the launcher in Finished, so the test's own context records it.
            Recorder recorder = new Recorder();
            // Turning off AutoInstall keeps WinForms from installing its own context in place of
            // the Recorder while the form's controls are made and run.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            SynchronizationContext.SetSynchronizationContext(recorder);
            try
            {
                using (User user = new User("Yes"))
                {
                    // The User is started first because the constructor already shows the version
                    // prompt, and the timer answers it inside that message box's modal loop. The
                    // second message expected is the closing one.
                    Form1 form = new Form1();
                    Control label = form.Controls["updateprogress"];
                    ProgressBar bar = (ProgressBar)form.Controls["progressBar1"];
                    Application.Run(form);
                    Assert.False(user.TimedOut);
                    Assert.Equal(2, user.Messages.Count);
                    Assert.StartsWith(message, user.Messages[1]);
                    // The label and the bar keep their last state after the run, e.g. "Failed" and
                    // 98 when a download fails.
                    Assert.Equal(status, label.Text);
                    Assert.Equal(progress, bar.Value);
                }
            }
            finally
            {
                // Restored even when an assert fails, so later tests get the normal WinForms
                // context back.
                WindowsFormsSynchronizationContext.AutoInstall = true;
                SynchronizationContext.SetSynchronizationContext(null);
            }
            // Checked after the context is restored. Any exception a posted callback threw during
            // the run, such as a failed start of the launcher, fails the test here.
            Assert.Empty(recorder.Thrown);
        }

        [Fact]
        public void YesUpdatesTheDriveToVersion20()
        {
            using (Drive drive = OldDrive("false"))
            {
                Update();

                // Documents with its four subfolders, and the Vault inside Documents, must all
                // exist after the update.
                foreach (string folder in new[] { "Music", "Pictures", "Videos", "Downloads", "Vault" })
                {
                    Assert.True(Directory.Exists(drive.Path("Documents/" + folder)), folder);
                }
                foreach (string icon in UpdateServer.Icons)
                {
                    Assert.Equal(icon + " icon", drive.Read("Granite Portable/Icons/" + icon + ".ico"));
                }
                // The IconResource path climbs one level for top-level folders and two for the
                // subfolders of Documents: Documents/Music/desktop.ini points to ..\..\Granite
                // Portable\Icons\Music.ico.
                Assert.Equal(new[] { "[.ShellClassInfo]", "LocalizedResourceName=Granite Portable", "NoSharing=1", "IconResource=..\\Granite Portable\\Icons\\GP_Folder.ico" }, File.ReadAllLines(drive.Path("Granite Portable/desktop.ini")));
                Assert.Equal(new[] { "[.ShellClassInfo]", "LocalizedResourceName=Documents", "NoSharing=1", "IconResource=..\\Granite Portable\\Icons\\Documents.ico" }, File.ReadAllLines(drive.Path("Documents/desktop.ini")));
                foreach (string folder in new[] { "Music", "Pictures", "Videos", "Downloads" })
                {
                    Assert.Equal(new[] { "[.ShellClassInfo]", "LocalizedResourceName=" + folder, "NoSharing=1", "IconResource=..\\..\\Granite Portable\\Icons\\" + folder + ".ico" }, File.ReadAllLines(drive.Path("Documents/" + folder + "/desktop.ini")));
                }
                // These four go into Granite Portable, while the launcher goes to the drive root.
                foreach (string program in new[] { "Granite Portable Shield.exe", "GP_Uninstall.exe", "EULA.txt", "Granite Portable Shield.exe.config" })
                {
                    Assert.Equal(File.ReadAllBytes(Path.Combine(update.Files, program)), File.ReadAllBytes(drive.Path("Granite Portable/" + program)));
                }
                Assert.Equal(File.ReadAllBytes(Path.Combine(update.Files, "Granite Portable Launcher.exe")), File.ReadAllBytes(drive.Path("Granite Portable Launcher.exe")));
                foreach (string background in UpdateServer.Backgrounds)
                {
                    Assert.Equal(background, drive.Read("Granite Portable/Settings/Background/" + background));
                }
                // The served settings.gp replaces the old one, shareusagedata line included.
                Assert.Equal("settings 2.0", drive.Read("Granite Portable/Settings/settings.gp"));
                Assert.False(Directory.Exists(drive.Path(OldVault)));
                Assert.Equal("kept", drive.Read("Vault/secret.txt"));
            }
        }

        [Fact]
        public void AFailedDownloadIsReportedAndTheLauncherIsNotStarted()
        {
            string launcher = Path.Combine(update.Files, "Granite Portable Launcher.exe");
            // Once renamed, the launcher is no longer served, so its download fails. The finally
            // block puts it back, because the fixture is shared with later tests.
            File.Move(launcher, launcher + ".away");
            try
            {
                using (Drive drive = OldDrive("false"))
                {
                    // A failed run must end with "Update Failed!", the label at "Failed" and the
                    // bar at 98.
                    Update("Update Failed!", "Failed", 98);

                    // GP_Uninstall.exe must still reach the drive even though the launcher
                    // download failed.
                    Assert.Equal(File.ReadAllBytes(Path.Combine(update.Files, "GP_Uninstall.exe")), File.ReadAllBytes(drive.Path("Granite Portable/GP_Uninstall.exe")));
                }
            }
            finally
            {
                File.Move(launcher + ".away", launcher);
            }
        }

        [Fact]
        public void NoEndsTheUpdateWithoutTouchingTheDrive()
        {
            using (Drive drive = new Drive("Granite Portable/Settings"))
            using (User user = new User("No"))
            {
                // Main takes no arguments, hence the null. After "No" it skips Application.Run,
                // and the User's timer answers the prompt inside the message box's own loop. This
                // test uses no Recorder.
                typeof(Form1).Assembly.EntryPoint.Invoke(null, null);
                Assert.False(user.TimedOut);
                // Exactly one message, the version prompt, may appear, and no Documents folder may
                // be made.
                Assert.StartsWith("Version 2.0 of Granite Portable is available.", Assert.Single(user.Messages));
                Assert.False(Directory.Exists(drive.Path("Documents")));
            }
        }

        [Theory]
        [InlineData("true", 1)]
        [InlineData("false", 0)]
        public void UsageDataMailsTheErrorLogOnlyWhenShared(string shareusagedata, int mails)
        {
            // A mail server on port 26 records what the update sends. The drive's shareusagedata
            // decides whether the error log is mailed.
            using (Drive drive = OldDrive(shareusagedata))
            using (Server mail = new Server(26, "mail_server.py"))
            {
                Update();

                string printed = mail.Printed();
                // Counts the marker that the mail server prints for each message: one mail splits
                // the output into 2 pieces, which gives 1.
                Assert.Equal(mails, printed.Split(new[] { "MESSAGE FOLLOWS" }, StringSplitOptions.None).Length - 1);
                if (mails == 1)
                {
                    Assert.Contains("Subject: Anonymous Usage Data - Error Log", printed);
                    Assert.Contains("Error 000001 from the old version", printed);
                }
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AMissingOldVaultIsLoggedInTheErrorLog(bool errorLog)
        {
            // With no old vault, the update must log its errors whether or not an Error_Log.gp
            // existed before.
            using (Drive drive = OldDrive("false", errorLog, vault: false))
            {
                Update();

                string[] log = File.ReadAllLines(drive.Path("Granite Portable/Settings/Error_Log.gp"));
                Assert.Equal(errorLog, log.Contains("Error 000001 from the old version"));
                // The new error lines must come in exactly this order, 000004, 000006 and then
                // 000005; the old line is filtered out by its text. Three "Version: " lines must
                // appear in the log.
                Assert.Equal(new[] { "Error 000004", "Error 000006", "Error 000005" }, log.Where(line => line.StartsWith("Error 00000") && !line.Contains("old")));
                Assert.Equal(3, log.Count(line => line.StartsWith("Version: ")));
            }
        }
    }
}
