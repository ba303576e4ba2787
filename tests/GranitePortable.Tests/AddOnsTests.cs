/*
 * Drives the Add_ons dialog of Granite Portable Shield as a user would. Each test zips entries
 * into a file in a temporary Drive, runs the form and clicks "installaddons" once the form is
 * shown; a User then picks that file in the open-file dialog and presses OK on the message that
 * follows. xUnit makes a new instance for each test, so the constructor and Dispose give every
 * test a fresh Granite Portable folder with an empty Settings/Background. The checks then read the
 * extracted files, look for a leftover temp.gz and read Error_Log.gp.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Granite_Portable_Shield;
using Ionic.Zip;
using Xunit;

namespace GranitePortable.Tests
{
    /// <summary>
    /// The dialog takes its drive from the folder of the running exe, which under dotnet test is
    /// the test host's folder: the tests make "Granite Portable" there and remove it after.
    /// </summary>
    public class AddOnsTests : IDisposable
    {
        private readonly string shield = Path.Combine(Application.StartupPath, "Granite Portable");
        /// <summary>
        /// Holds the archives the dialog is asked to open; it is also the current directory until
        /// it is disposed.
        /// </summary>
        private readonly Drive downloads = new Drive();

        public AddOnsTests()
        {
            // Settings/Background exists before each test because themes land there and the tests
            // look for temp.gz in it.
            Directory.CreateDirectory(Path.Combine(shield, "Settings/Background"));
        }

        public void Dispose()
        {
            // The Drive goes first, which restores the current directory before the shield folder
            // is deleted with all its contents.
            downloads.Dispose();
            Directory.Delete(shield, true);
        }

        /// <summary>
        /// Each entry holds "new " plus its own name, so a check can tell an extracted file from an
        /// older one: the entry "Sky.jpg" holds "new Sky.jpg". Returns the archive's full path
        /// inside the downloads folder.
        /// </summary>
        private string MakeZip(string name, params string[] entries)
        {
            using (ZipFile zip = new ZipFile())
            {
                foreach (string entry in entries)
                {
                    zip.AddEntry(entry, "new " + entry);
                }
                zip.Save(downloads.Path(name));
            }
            return downloads.Path(name);
        }

        /// <summary>
        /// Presses "Install an Add-on", picks the file in the dialog and answers the message.
        /// </summary>
        private static void Install(string file, string message)
        {
            Add_ons form = new Add_ons();
            using (User user = new User("OK", file))
            {
                // The click waits for Shown so that the form's message loop is running, because
                // the User's timer ticks and its posted presses need that loop.
                form.Shown += (sender, e) => ((Button)form.Controls["installaddons"]).PerformClick();
                Application.Run(form);
                // Exactly one message box must appear, with the expected text, before the
                // deadline.
                Assert.False(user.TimedOut);
                Assert.Equal(new[] { message }, user.Messages);
            }
            // The install path has to close the form itself, because nothing in this helper closes
            // it.
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void AThemeIsExtractedIntoTheBackgrounds()
        {
            // An older Sky.jpg is already present, so the check below shows that extraction
            // overwrites it.
            File.WriteAllText(Path.Combine(shield, "Settings/Background/Sky.jpg"), "old");
            Install(MakeZip("Nature.gptheme", "Sky.jpg", "Sky - Menu.jpg"), "Your theme has been installed.");

            Assert.Equal("new Sky.jpg", File.ReadAllText(Path.Combine(shield, "Settings/Background/Sky.jpg")));
            Assert.Equal("new Sky - Menu.jpg", File.ReadAllText(Path.Combine(shield, "Settings/Background/Sky - Menu.jpg")));
            Assert.False(File.Exists(Path.Combine(shield, "Settings/Background/temp.gz")));
        }

        [Fact]
        public void AnAddOnIsExtractedIntoGranitePortable()
        {
            // An add-on keeps its folders from the archive: the entry Autorun/Autorun.exe ends up
            // at Granite Portable/Autorun/Autorun.exe.
            Install(MakeZip("Autorun.gpadd", "Autorun/Autorun.exe"), "Your add-on has been installed.");

            Assert.Equal("new Autorun/Autorun.exe", File.ReadAllText(Path.Combine(shield, "Autorun/Autorun.exe")));
            Assert.False(File.Exists(Path.Combine(shield, "temp.gz")));
        }

        [Fact]
        public void AnEntryThatCannotBeExtractedIsLogged()
        {
            // A folder named Sky.jpg blocks that entry. The other entry must still be extracted,
            // and the log must start with "Error 500001".
            Directory.CreateDirectory(Path.Combine(shield, "Settings/Background/Sky.jpg"));
            Install(MakeZip("Nature.gptheme", "Sky.jpg", "Sky - Menu.jpg"), "Your theme could not be fully installed.");

            Assert.Equal("new Sky - Menu.jpg", File.ReadAllText(Path.Combine(shield, "Settings/Background/Sky - Menu.jpg")));
            Assert.Equal("Error 500001", File.ReadAllLines(Path.Combine(shield, "Settings/Error_Log.gp"))[0]);
        }

        [Fact]
        public void AFileThatIsNoArchiveIsRefusedAndLeavesNoCopy()
        {
            File.WriteAllText(downloads.Path("Nature.gptheme"), "not an archive");
            Add_ons form = new Add_ons();
            using (User user = new User("OK", downloads.Path("Nature.gptheme")))
            {
                // PerformClick returns only after the modal dialog and the message have been
                // answered inside it. The test then closes the form itself, since the refusal path
                // leaves the form open.
                form.Shown += (sender, e) =>
                {
                    ((Button)form.Controls["installaddons"]).PerformClick();
                    form.Close();
                };
                Application.Run(form);
                Assert.False(user.TimedOut);
                Assert.Equal(new[] { "This file is not a valid add-on or theme." }, user.Messages);
            }
            Assert.False(File.Exists(Path.Combine(shield, "Settings/Background/temp.gz")));
        }

        [Fact]
        public void OnlyTheStorePageIsShownInTheDialog()
        {
            using (Add_ons form = new Add_ons())
            {
                // The private navigating handler is called through reflection with a null sender.
                // The form is built but never shown, and the using block disposes it.
                MethodInfo navigating = typeof(Add_ons).GetMethod("open_new_window", BindingFlags.NonPublic | BindingFlags.Instance);
                WebBrowserNavigatingEventArgs store = new WebBrowserNavigatingEventArgs(new Uri("http://store.example/update/Store%20Page.htm"), "");
                WebBrowserNavigatingEventArgs blank = new WebBrowserNavigatingEventArgs(new Uri("about:blank"), "");
                navigating.Invoke(form, new object[] { null, store });
                navigating.Invoke(form, new object[] { null, blank });
                Assert.False(store.Cancel);
                // A navigation to the store page goes ahead, while one to about:blank is
                // cancelled.
                Assert.True(blank.Cancel);
            }
        }
    }
}
