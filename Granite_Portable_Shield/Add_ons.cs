/*
 * Lets the user install a theme or add-on package and browse an embedded store page. Installing
 * copies the chosen zip archive to a temporary file, extracts each entry into a folder beside the
 * program, and logs each entry that fails. It then reports full or partial success and closes the
 * form. The embedded browser is held to one store page: every other navigation is cancelled and,
 * if it is an http or https address, handed to Process.Start instead. The store buttons likewise
 * open addresses externally and close the form.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using Ionic.Zip;

namespace Granite_Portable_Shield
{
    public partial class Add_ons : Form
    {
        public Add_ons()
        {
            InitializeComponent();
            // This navigation raises Navigating, and open_new_window lets it through only because
            // the address matches its allowed page exactly.
            webBrowser1.Navigate("http://store.example/update/Store%20Page.htm");
        }

        #region Buttons
        private void installaddons_Click(object sender, EventArgs e)
        {
            OpenFileDialog open_ = new OpenFileDialog();
            // The filter only narrows what the dialog shows; the archive format and extension are
            // checked again below.
            open_.Filter = "GP Add-ons|*.gpadd; *.gptheme";

            if (open_.ShowDialog() == DialogResult.OK)
            {
                String path_ = open_.FileName;
                String file_name = open_.SafeFileName;
                // Any entry that fails sets this to false, and it decides which message is shown
                // at the end.
                bool installed = true;

                // Removes every "Granite Portable" from the startup path so the relative paths
                // below resolve from its parent. For example, D:\Granite Portable becomes D:\, and
                // "Granite Portable/temp.gz" then maps to D:\Granite Portable\temp.gz.
                Environment.CurrentDirectory = Application.StartupPath.Replace("Granite Portable", "");

                // The content is tested as a zip whatever its extension, and a file that fails
                // ends here before anything is copied.
                if (!ZipFile.IsZipFile(path_))
                {
                    MessageBox.Show("This file is not a valid add-on or theme.");
                }
                else if (file_name.Contains(".gptheme"))
                {
                    // Extraction reads a copy under a fixed name, which overwrite true replaces if
                    // one is left from an earlier run. The copy is deleted once the loop finishes.
                    // Because the theme test comes first, a name containing both extensions, such
                    // as a.gpadd.gptheme, installs as a theme.
                    File.Copy(path_, "Granite Portable/Settings/Background/temp.gz", true);

                    string zipFileToExtract = "Granite Portable/Settings/Background/temp.gz";
                    string directoryToExtractTo = "Granite Portable/Settings/Background/";

                    using (ZipFile zip = ZipFile.Read(zipFileToExtract))
                    {
                        foreach (ZipEntry e_ in zip)
                        {
                            try
                            {
                                // Resolves the entry against the target folder and rejects it if
                                // the result falls outside that folder. With the folder at
                                // D:\Granite Portable\Settings\Background\, an entry ../../x.dll
                                // resolves to D:\Granite Portable\x.dll and is refused. The throw
                                // is caught below like any extraction error, so the loop moves on
                                // to the next entry.
                                if (!Path.GetFullPath(Path.Combine(directoryToExtractTo, e_.FileName)).StartsWith(Path.GetFullPath(directoryToExtractTo)))
                                {
                                    throw new IOException("The entry " + e_.FileName + " lies outside " + directoryToExtractTo);
                                }
                                e_.Extract(directoryToExtractTo, ExtractExistingFileAction.OverwriteSilently);
                            }
                            catch
                            {
                                // One log record is written per failed entry, and the remaining
                                // entries are still extracted.
                                installed = false;
                                // An existing log gets a blank separator line before the new
                                // record; otherwise a new log is created.
                                if (File.Exists("Granite Portable/Settings/Error_Log.gp") == true)
                                {
                                    System.IO.StreamWriter file = new System.IO.StreamWriter("Granite Portable/Settings/Error_Log.gp", true);
                                    file.WriteLine();
                                    file.WriteLine("Error 500001");
                                    file.WriteLine(DateTime.Now);
                                    file.WriteLine("OS Version: " + Environment.OSVersion);
                                    file.WriteLine("Version: " + Assembly.GetExecutingAssembly().GetName().Version);
                                    file.Close();
                                }
                                else
                                {
                                    System.IO.StreamWriter file = new System.IO.StreamWriter("Granite Portable/Settings/Error_Log.gp");
                                    file.WriteLine("Error 500001");
                                    file.WriteLine(DateTime.Now);
                                    file.WriteLine("OS Version: " + Environment.OSVersion);
                                    file.WriteLine("Version: " + Assembly.GetExecutingAssembly().GetName().Version);
                                    file.Close();
                                }
                            }
                        }
                    }

                    // Runs after the using block has disposed the archive read from this copy.
                    File.Delete("Granite Portable/Settings/Background/temp.gz");
                    MessageBox.Show(installed ? "Your theme has been installed." : "Your theme could not be fully installed.");
                    this.Close();
                }
                else if (file_name.Contains(".gpadd"))
                {
                    // Add-ons follow the same steps as themes but extract into the Granite
                    // Portable folder itself and log under their own error code.
                    File.Copy(path_, "Granite Portable/temp.gz", true);

                    string zipFileToExtract = "Granite Portable/temp.gz";
                    string directoryToExtractTo = "Granite Portable/";

                    using (ZipFile zip = ZipFile.Read(zipFileToExtract))
                    {
                        foreach (ZipEntry e_ in zip)
                        {
                            try
                            {
                                if (!Path.GetFullPath(Path.Combine(directoryToExtractTo, e_.FileName)).StartsWith(Path.GetFullPath(directoryToExtractTo)))
                                {
                                    throw new IOException("The entry " + e_.FileName + " lies outside " + directoryToExtractTo);
                                }
                                e_.Extract(directoryToExtractTo, ExtractExistingFileAction.OverwriteSilently);
                            }
                            catch
                            {
                                installed = false;
                                if (File.Exists("Granite Portable/Settings/Error_Log.gp") == true)
                                {
                                    System.IO.StreamWriter file = new System.IO.StreamWriter("Granite Portable/Settings/Error_Log.gp", true);
                                    file.WriteLine();
                                    file.WriteLine("Error 500002");
                                    file.WriteLine(DateTime.Now);
                                    file.WriteLine("OS Version: " + Environment.OSVersion);
                                    file.WriteLine("Version: " + Assembly.GetExecutingAssembly().GetName().Version);
                                    file.Close();
                                }
                                else
                                {
                                    System.IO.StreamWriter file = new System.IO.StreamWriter("Granite Portable/Settings/Error_Log.gp");
                                    file.WriteLine("Error 500002");
                                    file.WriteLine(DateTime.Now);
                                    file.WriteLine("OS Version: " + Environment.OSVersion);
                                    file.WriteLine("Version: " + Assembly.GetExecutingAssembly().GetName().Version);
                                    file.Close();
                                }
                            }
                        }
                    }

                    File.Delete("Granite Portable/temp.gz");
                    MessageBox.Show(installed ? "Your add-on has been installed." : "Your add-on could not be fully installed.");
                    this.Close();
                }
                else
                {
                }
            }
        }

        private void store_Click(object sender, EventArgs e)
        {
            // Opens the store through Process.Start rather than inside the embedded browser, then
            // closes the form.
            System.Diagnostics.Process.Start("http://store.example/add-ons/");
            this.Close();
        }
        #endregion

        /// <summary>
        /// Each of these picture handlers opens a fixed download address through Process.Start and
        /// closes the form.
        /// </summary>
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            Process.Start("http://store.example/downloads/autorun/");
            this.Close();
        }

        private void pictureBox2_Click(object sender, EventArgs e)
        {
            Process.Start("http://store.example/downloads/nature-theme/");
            this.Close();
        }

        private void pictureBox3_Click(object sender, EventArgs e)
        {
            Process.Start("http://store.example/downloads/aurora-theme/");
            this.Close();
        }

        private void open_new_window(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Only this exact address, compared as the full absolute URI, may load in the embedded
            // browser.
            if (e.Url != null && e.Url.AbsoluteUri.Equals("http://store.example/update/Store%20Page.htm"))
            {
            }
            else
            {
                // Every other navigation stops here. A null URL or a scheme other than http or
                // https, such as file or javascript, is cancelled without opening anything.
                e.Cancel = true;
                if (e.Url != null && e.Url.IsAbsoluteUri &&
                    (e.Url.Scheme == Uri.UriSchemeHttp || e.Url.Scheme == Uri.UriSchemeHttps))
                {
                    Process.Start(e.Url.ToString());
                }
            }
        }


    }
}
