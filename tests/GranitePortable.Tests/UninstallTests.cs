/*
 * Tests the uninstaller's Form1 on a temporary Drive by pressing "Start Uninstall" and answering
 * the closing message. It checks that suite files and the Programs, Settings, Library, Icons and
 * Fonts folders are gone while user files stay. It also checks that the vault folder with its
 * braced suffix ends up as plain Documents/Vault with its contents. The second test leaves some
 * suite files out, to show that later steps still run when earlier ones find nothing.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GP_Uninstall;
using Xunit;

namespace GranitePortable.Tests
{
    public class UninstallTests
    {
        /// <summary>
        /// The suffixed vault name. After the uninstall this folder must be gone and its files must
        /// sit in Documents/Vault.
        /// </summary>
        private const string Vault = "Documents/Vault.{2559a1f2-21d7-11d4-bdaf-00c04f60b9f0}";

        /// <summary>
        /// Every file here must be deleted, including autorun.inf at the root and the desktop.ini
        /// in Documents and each of its four subfolders.
        /// </summary>
        private static readonly string[] SuiteFiles =
        {
            "Granite Portable/Programs/Tool/tool.exe", "Granite Portable/Settings/data.gp", "Granite Portable/Settings/data1.gp",
            "Granite Portable/Library/ProcessPrivileges.dll", "Granite Portable/Icons/Music.ico", "Granite Portable/Fonts/Font.ttf",
            "Granite Portable/Granite Portable Shield.exe", "Granite Portable/GP_Update.exe", "Granite Portable/EULA.txt",
            "Granite Portable/Read Me.txt", "Granite Portable/Granite Portable Shield.exe.config", "Granite Portable Launcher.exe",
            "autorun.inf", "Granite Portable/desktop.ini", "Documents/desktop.ini", "Documents/Music/desktop.ini",
            "Documents/Pictures/desktop.ini", "Documents/Videos/desktop.ini", "Documents/Downloads/desktop.ini",
        };

        /// <summary>
        /// These share folders with the desktop.ini files above, so the uninstall has to remove
        /// files one by one and keep these folders and files.
        /// </summary>
        private static readonly string[] UserFiles =
        {
            "Documents/letter.txt", "Documents/Music/song.mp3", "Documents/Pictures/photo.jpg",
            "Documents/Videos/clip.avi", "Documents/Downloads/setup.zip",
        };

        /// <summary>
        /// Presses "Start Uninstall" on the real form and answers the closing message with OK.
        /// </summary>
        private static void Uninstall()
        {
            // The form is not put in a using block; the check at the end shows that the run itself
            // closes and disposes it.
            Form1 form = new Form1();
            Button button = (Button)form.Controls["button1"];
            ProgressBar progress = (ProgressBar)form.Controls["progressBar1"];
            using (User user = new User("OK"))
            {
                form.Shown += (sender, e) => button.PerformClick();
                Application.Run(form);
                Assert.False(user.TimedOut);
                // In both tests the only message expected is this one.
                Assert.Equal(new[] { "Finished! But some files must be deleted manually." }, user.Messages);
            }
            // After the run the button must stay disabled and the progress bar must stand at 100.
            Assert.False(button.Enabled);
            Assert.Equal(100, progress.Value);
            Assert.True(form.IsDisposed);
        }

        private static void AssertRemoved(Drive drive, string[] files)
        {
            // Checks that none of the given files remain and that none of the five suite folders
            // under Granite Portable remain, though the Granite Portable folder itself is not
            // checked; every user file must still exist.
            Assert.DoesNotContain(files, file => File.Exists(drive.Path(file)));
            Assert.DoesNotContain(new[] { "Programs", "Settings", "Library", "Icons", "Fonts" }, folder => Directory.Exists(drive.Path("Granite Portable/" + folder)));
            Assert.All(UserFiles, file => Assert.True(File.Exists(drive.Path(file)), file));
        }

        [Fact]
        public void StartUninstallRemovesTheSuiteAndKeepsTheUsersFiles()
        {
            using (Drive drive = new Drive())
            {
                foreach (string file in SuiteFiles.Concat(UserFiles))
                {
                    // Each file holds its own relative path as text.
                    drive.Write(file, file);
                }
                drive.Write(Vault + "/secret.txt", "kept");

                Uninstall();

                AssertRemoved(drive, SuiteFiles);
                Assert.False(Directory.Exists(drive.Path(Vault)));
                Assert.Equal("kept", drive.Read("Documents/Vault/secret.txt"));
            }
        }

        [Fact]
        public void LaterStepsRunWhenEarlierOnesFindNothing()
        {
            using (Drive drive = new Drive())
            {
                // Leaves out everything under Programs and Documents/Music/desktop.ini.
                // Documents/Music still exists through song.mp3, so only its desktop.ini is
                // missing.
                string[] present = SuiteFiles.Where(file => !file.StartsWith("Granite Portable/Programs") && file != "Documents/Music/desktop.ini").ToArray();
                foreach (string file in present.Concat(UserFiles))
                {
                    drive.Write(file, file);
                }

                Uninstall();

                AssertRemoved(drive, present);
                // No vault was written, so the uninstall must not make a Documents/Vault.
                Assert.False(Directory.Exists(drive.Path("Documents/Vault")));
            }
        }
    }
}
