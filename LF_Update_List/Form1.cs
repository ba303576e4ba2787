/*
 * Updates an existing Granite Portable install in the folder the program is started from. Once the
 * user agrees, it may mail the error log, opens up and renames the old vault folder, creates the
 * folder layout, and then downloads icons, program files, theme pictures and settings one file at
 * a time. Each completed handler adds its download's error to downloadfailed and starts the next
 * download, so the handlers form a fixed chain that ends in Finished. The progress bar and status
 * label change at each link, and every path is relative to the current directory.
 */
namespace LF_Update_List
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Net.Mail;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Windows.Forms;
    using System.Reflection;

    /// <summary>
    /// Defines the <see cref="Form1" />.
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// Set once a download of the update has failed.
        /// </summary>
        private bool downloadfailed;

        /// <summary>
        /// Initializes a new instance of the <see cref="Form1"/> class.
        /// </summary>
        public Form1()
        {
            // InitializeComponent has to run before updatewarning, because the later steps write
            // to progressBar1 and updateprogress, and those controls exist only after it has run.
            this.InitializeComponent();
            // The constructor starts the whole update. The prompt, the optional mail, the vault
            // steps and the folder creation all run before the constructor returns. Only the
            // downloads finish later, as their completion events are processed.
            updatewarning();
        }

        /// <summary>
        /// The updatewarning.
        /// </summary>
        private void updatewarning()
        {
            DialogResult update;
            // With MessageBoxButtons.YesNo the result can only be Yes or No, so exactly one of the
            // two branches below runs.
            update = MessageBox.Show("Version 2.0 of Granite Portable is available. Before you update Granite Portable, you should backup your files. Click “Yes” to update Granite Portable now. Click “No” to cancel the update.", "Granite Portable Update", MessageBoxButtons.YesNo);
            if (update == DialogResult.Yes)
            {
                // Yes leads into the rest of the update through a chain of direct calls.
                // sendusagedata ends by calling disable in its finally block, disable ends by
                // calling createdirectories, and that method starts the download chain.
                sendusagedata();
            }

            if (update == DialogResult.No)
            {
                // No closes the form before any file or folder has been changed.
                this.Close();
            }
        }

        /// <summary>
        /// The sendusagedata.
        /// </summary>
        private void sendusagedata()
        {
            // Any failure in this block is swallowed, such as a missing file, a short settings
            // file or a mail error. The finally block then still goes on to the vault steps.
            try
            {
                string[] read = File.ReadAllLines(@"Granite Portable/Settings/settings.gp");
                // The opt-in flag is read from the seventh line, index 6. A settings file with
                // fewer than seven lines throws IndexOutOfRangeException here, the empty catch
                // swallows it, and no mail is sent.
                string shareusagedata = read[6];
                // The log is read before the opt-in check. A missing Error_Log.gp throws
                // FileNotFoundException here and ends the try even when sharing is off, so no mail
                // goes out, but disable still runs.
                string errorctx = File.ReadAllText(@"Granite Portable/Settings/Error_Log.gp");
                // This is an exact, case-sensitive comparison with no trimming.
                // "shareusagedata=true" sends the mail, while "shareusagedata=True" or the same
                // text with a trailing space does not.
                if (shareusagedata == "shareusagedata=true")
                {
                    // These credentials are attached to the SMTP client below, and the same
                    // account serves as both sender and recipient of the message.
                    NetworkCredential loginInfo = new NetworkCredential("support@vendor.example", "YOUR_SMTP_PASSWORD");
                    MailMessage msg = new MailMessage();
                    msg.To.Add("support@vendor.example");
                    msg.From = new MailAddress("support@vendor.example");
                    msg.Subject = "Anonymous Usage Data - Error Log";
                    // The body is the whole error log text as read above, with no size limit and
                    // no filtering.
                    msg.Body = errorctx;
                    // The client is set up for the given host on port 26. EnableSsl makes
                    // SmtpClient upgrade the connection with STARTTLS before the credentials are
                    // sent.
                    SmtpClient smtpClient = new SmtpClient("mail.vendor.example", 26);
                    smtpClient.Credentials = loginInfo;
                    smtpClient.EnableSsl = true;
                    // Send is synchronous, so the UI thread waits here until the server answers or
                    // the client's default timeout of 100 seconds runs out. A failure here also
                    // ends in the empty catch.
                    smtpClient.Send(msg);
                }
                else
                {
                }
            }
            catch
            {
            }
            finally
            {
                // disable runs whether the mail was sent, skipped or failed. This call is the only
                // link from the prompt to the rest of the update.
                this.disable();
            }
        }

        /// <summary>
        /// The disable.
        /// </summary>
        private void disable()
        {
            // The three vault steps each sit in their own try: grant access, clear attributes,
            // then rename. A failure is logged with its own code and the next step still runs.
            try
            {
                // This path is relative to the current directory, not to Documents, and the rename
                // below uses the same folder.
                string OrigPath = @"Vault.{2559a1f2-21d7-11d4-bdaf-00c04f60b9f0}";
                // Add the access control entry to the file.
                FileSystemAccessRule rule = new FileSystemAccessRule(WindowsIdentity.GetCurrent().User, FileSystemRights.FullControl, AccessControlType.Allow);
                // The folder's existing access rules are loaded and kept, and the rule adds full
                // control for the current user on top of them. Ownership is not taken first, so
                // this works only if the user may already change the folder's access list.
                DirectorySecurity sec = new DirectorySecurity(OrigPath, AccessControlSections.Access); sec.AddAccessRule(rule);
                // Writing the widened access list first gives the attribute change and the rename
                // that follow the rights they need on this folder.
                Directory.SetAccessControl(OrigPath, sec);
            }
            catch
            {
                // The error log is appended to when it exists and created otherwise. Appended
                // entries begin with an empty line, so entries in the file are separated by blank
                // lines, while a new file starts directly with the code line.
                if (File.Exists(@"Granite Portable/Settings/Error_Log.gp"))
                {
                    StreamWriter sw3 = new StreamWriter(@"Granite Portable/Settings/Error_Log.gp", true);
                    sw3.WriteLine();
                    // Each vault step writes its own code. 000004 marks the access change, 000006
                    // the attribute change and 000005 the rename.
                    sw3.WriteLine("Error 000004");
                    sw3.WriteLine(DateTime.Now);
                    sw3.WriteLine("OS Version: " + Environment.OSVersion);
                    // This is the version of the updater's own assembly, read through reflection,
                    // not the version of the installed program.
                    sw3.WriteLine("Version: " + Assembly.GetExecutingAssembly().GetName().Version);
                    sw3.Close();
                }
                else
                {
                    // This branch runs when Error_Log.gp is missing. If the Settings folder is
                    // missing as well, this StreamWriter throws inside the catch block, and
                    // nothing in this method catches that exception.
                    StreamWriter sw3 = new StreamWriter(@"Granite Portable/Settings/Error_Log.gp");
                    sw3.WriteLine("Error 000004");
                    sw3.WriteLine(DateTime.Now);
                    sw3.WriteLine("OS Version: " + Environment.OSVersion);
                    sw3.WriteLine("Version: " + Assembly.GetExecutingAssembly().GetName().Version);
                    sw3.Close();
                }
            }

            try
            {
                // File.SetAttributes accepts the folder path. Normal replaces the whole attribute
                // set, so the hidden, system and read-only flags are cleared together.
                File.SetAttributes(@"Vault.{2559a1f2-21d7-11d4-bdaf-00c04f60b9f0}", FileAttributes.Normal);
            }
            catch
            {
                if (File.Exists(@"Granite Portable/Settings/Error_Log.gp"))
                {
                    StreamWriter sw3 = new StreamWriter(@"Granite Portable/Settings/Error_Log.gp", true);
                    sw3.WriteLine();
                    sw3.WriteLine("Error 000006");
                    sw3.WriteLine(DateTime.Now);
                    sw3.WriteLine("OS Version: " + Environment.OSVersion);
                    sw3.WriteLine("Version: " + Assembly.GetExecutingAssembly().GetName().Version);
                    sw3.Close();
                }
                else
                {
                    StreamWriter sw3 = new StreamWriter(@"Granite Portable/Settings/Error_Log.gp");
                    sw3.WriteLine("Error 000006");
                    sw3.WriteLine(DateTime.Now);
                    sw3.WriteLine("OS Version: " + Environment.OSVersion);
                    sw3.WriteLine("Version: " + Assembly.GetExecutingAssembly().GetName().Version);
                    sw3.Close();
                }
            }

            // This step runs even when the two steps above failed. A missing source folder, or a
            // Vault folder that already exists in the current directory, makes MoveTo throw, and
            // the catch logs 000005.
            try
            {
                // Create a DirectoryInfo object representing the source directory.
                DirectoryInfo di = new DirectoryInfo(@"Vault.{2559a1f2-21d7-11d4-bdaf-00c04f60b9f0}");

                // Call MoveTo to move the directory and its contents.
                di.MoveTo(@"Vault");
            }
            catch
            {
                if (File.Exists(@"Granite Portable/Settings/Error_Log.gp"))
                {
                    StreamWriter sw3 = new StreamWriter(@"Granite Portable/Settings/Error_Log.gp", true);
                    sw3.WriteLine();
                    sw3.WriteLine("Error 000005");
                    sw3.WriteLine(DateTime.Now);
                    sw3.WriteLine("OS Version: " + Environment.OSVersion);
                    sw3.WriteLine("Version: " + Assembly.GetExecutingAssembly().GetName().Version);
                    sw3.Close();
                }
                else
                {
                    StreamWriter sw3 = new StreamWriter(@"Granite Portable/Settings/Error_Log.gp");
                    sw3.WriteLine("Error 000005");
                    sw3.WriteLine(DateTime.Now);
                    sw3.WriteLine("OS Version: " + Environment.OSVersion);
                    sw3.WriteLine("Version: " + Assembly.GetExecutingAssembly().GetName().Version);
                    sw3.Close();
                }
            }

            // createdirectories is called whatever the vault steps did, so a vault folder that
            // could not be opened or renamed never stops the update.
            this.createdirectories();
        }

        /// <summary>
        /// The createdirectories.
        /// </summary>
        private void createdirectories()
        {
            // Create the subdirectory.
            this.updateprogress.Text = "Creating New Directories";
            // CreateDirectory returns the existing folder when it is already there, so running the
            // update a second time does not throw here.
            DirectoryInfo di = Directory.CreateDirectory("Documents");
            // Any failure while changing these access lists is swallowed, and the folder creation
            // below still runs.
            try
            {
                // The access list of Documents is read into ds, and this same object is later
                // written to Granite Portable as well.
                DirectorySecurity ds = di.GetAccessControl();
                // Disable inheritance on di folder, keeping the inherited rules as explicit ones.
                ds.SetAccessRuleProtection(true, true);
                // After this call, permission changes on the parent folder no longer reach
                // Documents, because the formerly inherited entries are now fixed, explicit
                // copies.
                di.SetAccessControl(ds);

                // This line is inside the try, so it is skipped if the Documents access change
                // failed. Granite Portable is still created by the Icons line below, because
                // CreateDirectory creates missing parent folders.
                di = Directory.CreateDirectory("Granite Portable");
                ds.SetAccessRuleProtection(true, true);
                // ds still holds the access list read from Documents. Granite Portable therefore
                // receives that protected list rather than keeping its own inherited one.
                di.SetAccessControl(ds);
            }
            catch
            {
            }

            // These calls run outside the try, so they are not skipped when an access change
            // fails. An existing folder is left as it is.
            Directory.CreateDirectory("Documents/Music/");
            Directory.CreateDirectory("Documents/Pictures/");
            Directory.CreateDirectory("Documents/Videos/");
            Directory.CreateDirectory("Documents/Downloads/");
            // Documents/Vault is created here as a new, empty folder. It is separate from the
            // Vault folder that disable renamed in the current directory.
            Directory.CreateDirectory("Documents/Vault/");
            Directory.CreateDirectory("Granite Portable/Icons/");
            // From here on the bar climbs 5, 7, 9 … 95, 98, 100 across the chain. Any new step has
            // to take a value between its neighbours within 0 to 100, or the ProgressBar throws.
            this.progressBar1.Value = 5;
            // downloadicons is called directly rather than as an event handler, so sender and e
            // are null. That is why it does not read e, unlike the handlers after it.
            downloadicons(null, null);
        }

        /// <summary>
        /// The downloadicons.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void downloadicons(object sender, AsyncCompletedEventArgs e)
        {
            this.updateprogress.Text = "Downloading Icons";
            // Each file gets its own WebClient. Every link in the chain creates one, starts the
            // download and hooks the next link to that client's completion event.
            WebClient downloadicons = new WebClient();
            // The icon is saved into Granite Portable/Icons, which createdirectories has just
            // made. DownloadFileAsync returns at once and the file is written in the background.
            downloadicons.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Icons/Documents" +
    ".ico"), "Granite Portable/Icons/Documents.ico");
            // The value is set as soon as the download starts, so the bar shows downloads begun
            // rather than finished.
            this.progressBar1.Value = 7;
            // Subscribing after starting the download still catches the event. On a WinForms form
            // the completion is posted to the UI thread, which cannot run it until this method has
            // returned.
            downloadicons.DownloadFileCompleted += new AsyncCompletedEventHandler(downloadicons1);
        }

        /// <summary>
        /// The downloadicons1.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void downloadicons1(object sender, AsyncCompletedEventArgs e)
        {
            // e.Error is null on success, so this |= sets downloadfailed only when there was an
            // error, and once the flag is true it stays true. For example, if Documents.ico fails
            // and every later file arrives, Finished still sees true.
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Icons";
            WebClient downloadicons = new WebClient();
            downloadicons.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Icons/Downloads" +
    ".ico"), "Granite Portable/Icons/Downloads.ico");
            // The icon links step the bar by 2 each time: 7, 9, 11, 13, 15, 17 and 19.
            this.progressBar1.Value = 9;
            // Each handler names the next one, so these subscriptions fix the order of the files.
            // To insert a file, point the previous link at a new handler and point that handler at
            // the following one.
            downloadicons.DownloadFileCompleted += new AsyncCompletedEventHandler(downloadicons2);
        }

        /// <summary>
        /// The downloadicons2.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void downloadicons2(object sender, AsyncCompletedEventArgs e)
        {
            // This handler reads the outcome of Downloads.ico, which the previous handler started,
            // and not of the GP_Folder.ico download it starts itself.
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Icons";
            WebClient downloadicons = new WebClient();
            downloadicons.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Icons/GP_Folder" +
    ".ico"), "Granite Portable/Icons/GP_Folder.ico");
            this.progressBar1.Value = 11;
            downloadicons.DownloadFileCompleted += new AsyncCompletedEventHandler(downloadicons3);
        }

        /// <summary>
        /// The downloadicons3.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void downloadicons3(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Icons";
            WebClient downloadicons = new WebClient();
            // Each icon name matches one IconResource line in createdesktopini, except Icon.ico,
            // which no desktop.ini written here refers to.
            downloadicons.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Icons/Icon.i" +
    "co"), "Granite Portable/Icons/Icon.ico");
            this.progressBar1.Value = 13;
            downloadicons.DownloadFileCompleted += new AsyncCompletedEventHandler(downloadicons4);
        }

        /// <summary>
        /// The downloadicons4.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void downloadicons4(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Icons";
            WebClient downloadicons = new WebClient();
            downloadicons.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Icons/Music.i" +
    "co"), "Granite Portable/Icons/Music.ico");
            this.progressBar1.Value = 15;
            downloadicons.DownloadFileCompleted += new AsyncCompletedEventHandler(downloadicons5);
        }

        /// <summary>
        /// The downloadicons5.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void downloadicons5(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Icons";
            WebClient downloadicons = new WebClient();
            downloadicons.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Icons/Pictur" +
    "es.ico"), "Granite Portable/Icons/Pictures.ico");
            this.progressBar1.Value = 17;
            downloadicons.DownloadFileCompleted += new AsyncCompletedEventHandler(downloadicons6);
        }

        /// <summary>
        /// The downloadicons6.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void downloadicons6(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Icons";
            WebClient downloadicons = new WebClient();
            downloadicons.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Icons/Videos" +
    ".ico"), "Granite Portable/Icons/Videos.ico");
            this.progressBar1.Value = 19;
            // The last icon hands over to createdesktopini, which therefore runs only after all
            // six icon downloads have finished, whether they succeeded or not.
            downloadicons.DownloadFileCompleted += new AsyncCompletedEventHandler(createdesktopini);
        }

        /// <summary>
        /// The createdesktopini.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void createdesktopini(object sender, AsyncCompletedEventArgs e)
        {
            // This adds the outcome of the Videos.ico download, the last of the icons.
            this.downloadfailed |= e.Error != null;
            // Folder.
            try
            {
                // Each desktop.ini is written in its own try, so one failure skips only that file
                // and its progress step.
                this.updateprogress.Text = "Applying Folder Customizations";
                // StreamWriter without append replaces an existing file. If an earlier run left
                // this desktop.ini read-only or hidden, opening it for writing throws and the
                // whole block is skipped.
                StreamWriter sw = new StreamWriter("Granite Portable/desktop.ini");
                // [.ShellClassInfo] is the section the shell reads for folder customisation.
                // LocalizedResourceName sets the name that is shown and IconResource sets the icon
                // file.
                sw.WriteLine("[.ShellClassInfo]");
                sw.WriteLine("LocalizedResourceName=Granite Portable");
                sw.WriteLine("NoSharing=1");
                // IconResource is resolved from the folder that holds desktop.ini. From Granite
                // Portable, ..\ goes up to the start folder, then back down into Granite
                // Portable\Icons\GP_Folder.ico.
                sw.WriteLine("IconResource=..\\Granite Portable\\Icons\\GP_Folder.ico");
                sw.Close();
                // The six desktop.ini files move the bar from 20 to 30 in steps of 2.
                this.progressBar1.Value = 20;
            }
            catch
            {
            }

            // Music.
            try
            {
                StreamWriter sw = new StreamWriter("Documents/Music/desktop.ini");
                sw.WriteLine("[.ShellClassInfo]");
                sw.WriteLine("LocalizedResourceName=Music");
                sw.WriteLine("NoSharing=1");
                // Music is one level deeper, so two ..\ are needed: Documents\Music goes up to
                // Documents, then to the start folder, then down into Granite
                // Portable\Icons\Music.ico.
                sw.WriteLine("IconResource=..\\..\\Granite Portable\\Icons\\Music.ico");
                sw.Close();
                this.progressBar1.Value = 22;
            }
            catch
            {
            }

            // Pictures.
            try
            {
                StreamWriter sw = new StreamWriter("Documents/Pictures/desktop.ini");
                sw.WriteLine("[.ShellClassInfo]");
                sw.WriteLine("LocalizedResourceName=Pictures");
                sw.WriteLine("NoSharing=1");
                sw.WriteLine("IconResource=..\\..\\Granite Portable\\Icons\\Pictures.ico");
                sw.Close();
                this.progressBar1.Value = 24;
            }
            catch
            {
            }

            // Videos.
            try
            {
                StreamWriter sw = new StreamWriter("Documents/Videos/desktop.ini");
                sw.WriteLine("[.ShellClassInfo]");
                sw.WriteLine("LocalizedResourceName=Videos");
                sw.WriteLine("NoSharing=1");
                sw.WriteLine("IconResource=..\\..\\Granite Portable\\Icons\\Videos.ico");
                sw.Close();
                this.progressBar1.Value = 26;
            }
            catch
            {
            }

            // Documents.
            try
            {
                StreamWriter sw = new StreamWriter("Documents/desktop.ini");
                sw.WriteLine("[.ShellClassInfo]");
                sw.WriteLine("LocalizedResourceName=Documents");
                sw.WriteLine("NoSharing=1");
                // Documents sits in the start folder beside Granite Portable, so a single ..\
                // reaches the start folder.
                sw.WriteLine("IconResource=..\\Granite Portable\\Icons\\Documents.ico");
                sw.Close();
                this.progressBar1.Value = 28;
            }
            catch
            {
            }

            // Downloads.
            try
            {
                StreamWriter sw = new StreamWriter("Documents/Downloads/desktop.ini");
                sw.WriteLine("[.ShellClassInfo]");
                sw.WriteLine("LocalizedResourceName=Downloads");
                sw.WriteLine("NoSharing=1");
                sw.WriteLine("IconResource=..\\..\\Granite Portable\\Icons\\Downloads.ico");
                sw.Close();
                this.progressBar1.Value = 30;
            }
            catch
            {
            }

            // Attributes.
            try
            {
                // The shell reads desktop.ini only when its folder has the system or read-only
                // attribute. So each folder gets System, and each desktop.ini is made hidden,
                // system and read-only.
                this.updateprogress.Text = "Applying Folder Attributes";
                // All twelve calls share one try. A failure on any of them skips the remaining
                // calls and progress 32.
                File.SetAttributes("Granite Portable/desktop.ini", FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System);
                // SetAttributes replaces the whole set, so System alone clears any other attribute
                // the folder had, such as Hidden.
                File.SetAttributes("Granite Portable/", FileAttributes.System);
                File.SetAttributes("Documents/Music/desktop.ini", FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System);
                File.SetAttributes("Documents/Music/", FileAttributes.System);
                File.SetAttributes("Documents/Pictures/desktop.ini", FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System);
                File.SetAttributes("Documents/Pictures/", FileAttributes.System);
                File.SetAttributes("Documents/Videos/desktop.ini", FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System);
                File.SetAttributes("Documents/Videos/", FileAttributes.System);
                File.SetAttributes("Documents/desktop.ini", FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System);
                File.SetAttributes("Documents/", FileAttributes.System);
                File.SetAttributes("Documents/Downloads/desktop.ini", FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System);
                File.SetAttributes("Documents/Downloads/", FileAttributes.System);
                this.progressBar1.Value = 32;
            }
            catch
            {
            }

            // downloadshield is called directly with null arguments, so like downloadicons it must
            // not read e. The outcome of the last icon download was already added at the top of
            // this method.
            this.downloadshield(null, null);
        }

        /// <summary>
        /// The downloadshield.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void downloadshield(object sender, AsyncCompletedEventArgs e)
        {
            this.updateprogress.Text = "Downloading Granite Portable Shield";
            var client = new WebClient();
            // This saves Granite Portable Shield.exe inside Granite Portable and replaces any copy
            // already there.
            client.DownloadFileAsync(new Uri("https://downloads.example/update/files1500/Granite" +
    " Portable Shield.exe"), "Granite Portable/Granite Portable Shield.exe");
            this.progressBar1.Value = 35;
            // The five program files move the bar to 35, 40, 45, 50 and then 55.
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(downloadlauncher);
        }

        /// <summary>
        /// The downloadlauncher.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void downloadlauncher(object sender, AsyncCompletedEventArgs e)
        {
            // This handler adds the outcome of the Shield.exe download before it starts the
            // launcher download.
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Launcher";
            var client = new WebClient();
            // The launcher goes into the start folder itself, not into Granite Portable. Finished
            // starts it from there by the same relative name.
            client.DownloadFileAsync(new Uri("https://downloads.example/update/files1500/Granite" +
    " Portable Launcher.exe"), "Granite Portable Launcher.exe");
            this.progressBar1.Value = 40;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(downloadlicense);
        }

        /// <summary>
        /// The downloadlicense.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void downloadlicense(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading License";
            var client = new WebClient();
            // The license text is saved as EULA.txt inside Granite Portable and replaces any copy
            // already there.
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/EULA.txt"), "Granite Portable/EULA.txt");
            this.progressBar1.Value = 45;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(downloaduninstaller);
        }

        /// <summary>
        /// The downloaduninstaller.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void downloaduninstaller(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Uninstaller";
            var client = new WebClient();
            // The uninstaller is saved inside Granite Portable as GP_Uninstall.exe.
            client.DownloadFileAsync(new Uri("https://downloads.example/update/files1500/GP_Unins" +
    "tall.exe"), "Granite Portable/GP_Uninstall.exe");
            this.progressBar1.Value = 50;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(downloadconfig);
        }

        /// <summary>
        /// The downloadconfig.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void downloadconfig(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable config file";
            var client = new WebClient();
            // The .exe.config file is placed next to Granite Portable Shield.exe, because the .NET
            // runtime looks for an application's config file beside the executable and by its
            // name.
            client.DownloadFileAsync(new Uri("https://downloads.example/update/files1500/Granite" +
    " Portable Shield.exe.config"), "Granite Portable/Granite Portable Shield.exe.config");
            this.progressBar1.Value = 55;
            // From here the chain moves on to the 36 theme pictures, newtheme1 through newtheme36,
            // each adding one percent from 60 to 95.
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme1);
        }

        /// <summary>
        /// The newtheme1.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme1(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Black - Menu.jpg"), "Granite Portable/Settings/Background/Default - Black - Menu.jpg");
            this.progressBar1.Value = 60;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme2);
        }

        /// <summary>
        /// The newtheme2.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme2(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            // The pictures come in pairs for each of 18 colours: a plain picture and a "- Menu"
            // picture.
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Black.jpg"), "Granite Portable/Settings/Background/Default - Black.jpg");
            this.progressBar1.Value = 61;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme3);
        }

        /// <summary>
        /// The newtheme3.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme3(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Brown.jpg"), "Granite Portable/Settings/Background/Default - Brown.jpg");
            this.progressBar1.Value = 62;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme4);
        }

        /// <summary>
        /// The newtheme4.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme4(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Brown - Menu.jpg"), "Granite Portable/Settings/Background/Default - Brown - Menu.jpg");
            this.progressBar1.Value = 63;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme5);
        }

        /// <summary>
        /// The newtheme5.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme5(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Cyan.jpg"), "Granite Portable/Settings/Background/Default - Cyan.jpg");
            this.progressBar1.Value = 64;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme6);
        }

        /// <summary>
        /// The newtheme6.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme6(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Cyan - Menu.jpg"), "Granite Portable/Settings/Background/Default - Cyan - Menu.jpg");
            this.progressBar1.Value = 65;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme7);
        }

        /// <summary>
        /// The newtheme7.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme7(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Fuchsia.jpg"), "Granite Portable/Settings/Background/Default - Fuchsia.jpg");
            this.progressBar1.Value = 66;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme8);
        }

        /// <summary>
        /// The newtheme8.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme8(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Fuchsia - Menu.jpg"), "Granite Portable/Settings/Background/Default - Fuchsia - Menu.jpg");
            this.progressBar1.Value = 67;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme9);
        }

        /// <summary>
        /// The newtheme9.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme9(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Gold.jpg"), "Granite Portable/Settings/Background/Default - Gold.jpg");
            this.progressBar1.Value = 68;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme10);
        }

        /// <summary>
        /// The newtheme10.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme10(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Gold - Menu.jpg"), "Granite Portable/Settings/Background/Default - Gold - Menu.jpg");
            this.progressBar1.Value = 69;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme11);
        }

        /// <summary>
        /// The newtheme11.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme11(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Gray.jpg"), "Granite Portable/Settings/Background/Default - Gray.jpg");
            this.progressBar1.Value = 70;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme12);
        }

        /// <summary>
        /// The newtheme12.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme12(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Gray - Menu.jpg"), "Granite Portable/Settings/Background/Default - Gray - Menu.jpg");
            this.progressBar1.Value = 71;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme13);
        }

        /// <summary>
        /// The newtheme13.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme13(object sender, AsyncCompletedEventArgs e)
        {
            // When this handler finds e.Error set, the flag becomes true and the remaining links
            // still run. Only Finished acts on the flag, so a failed picture does not stop later
            // downloads.
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Green.jpg"), "Granite Portable/Settings/Background/Default - Green.jpg");
            this.progressBar1.Value = 72;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme14);
        }

        /// <summary>
        /// The newtheme14.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme14(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Green - Menu.jpg"), "Granite Portable/Settings/Background/Default - Green - Menu.jpg");
            this.progressBar1.Value = 73;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme15);
        }

        /// <summary>
        /// The newtheme15.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme15(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Indigo.jpg"), "Granite Portable/Settings/Background/Default - Indigo.jpg");
            this.progressBar1.Value = 74;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme16);
        }

        /// <summary>
        /// The newtheme16.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme16(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Indigo - Menu.jpg"), "Granite Portable/Settings/Background/Default - Indigo - Menu.jpg");
            this.progressBar1.Value = 75;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme17);
        }

        /// <summary>
        /// The newtheme17.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme17(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Lime.jpg"), "Granite Portable/Settings/Background/Default - Lime.jpg");
            this.progressBar1.Value = 76;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme18);
        }

        /// <summary>
        /// The newtheme18.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme18(object sender, AsyncCompletedEventArgs e)
        {
            // newtheme18 learns whether Lime.jpg arrived, since newtheme17 started that download;
            // it does not learn the outcome of the Lime menu picture it starts itself.
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Lime - Menu.jpg"), "Granite Portable/Settings/Background/Default - Lime - Menu.jpg");
            this.progressBar1.Value = 77;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme19);
        }

        /// <summary>
        /// The newtheme19.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme19(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Orange.jpg"), "Granite Portable/Settings/Background/Default - Orange.jpg");
            this.progressBar1.Value = 78;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme20);
        }

        /// <summary>
        /// The newtheme20.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme20(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Orange - Menu.jpg"), "Granite Portable/Settings/Background/Default - Orange - Menu.jpg");
            this.progressBar1.Value = 79;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme21);
        }

        /// <summary>
        /// The newtheme21.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme21(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Pink.jpg"), "Granite Portable/Settings/Background/Default - Pink.jpg");
            this.progressBar1.Value = 80;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme22);
        }

        /// <summary>
        /// The newtheme22.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme22(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Pink - Menu.jpg"), "Granite Portable/Settings/Background/Default - Pink - Menu.jpg");
            this.progressBar1.Value = 81;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme23);
        }

        /// <summary>
        /// The newtheme23.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme23(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Purple.jpg"), "Granite Portable/Settings/Background/Default - Purple.jpg");
            this.progressBar1.Value = 82;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme24);
        }

        /// <summary>
        /// The newtheme24.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme24(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Purple - Menu.jpg"), "Granite Portable/Settings/Background/Default - Purple - Menu.jpg");
            this.progressBar1.Value = 83;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme25);
        }

        /// <summary>
        /// The newtheme25.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme25(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Red.jpg"), "Granite Portable/Settings/Background/Default - Red.jpg");
            this.progressBar1.Value = 84;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme26);
        }

        /// <summary>
        /// The newtheme26.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme26(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Red - Menu.jpg"), "Granite Portable/Settings/Background/Default - Red - Menu.jpg");
            this.progressBar1.Value = 85;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme27);
        }

        /// <summary>
        /// The newtheme27.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme27(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Sand.jpg"), "Granite Portable/Settings/Background/Default - Sand.jpg");
            this.progressBar1.Value = 86;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme28);
        }

        /// <summary>
        /// The newtheme28.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme28(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Sand - Menu.jpg"), "Granite Portable/Settings/Background/Default - Sand - Menu.jpg");
            this.progressBar1.Value = 87;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme29);
        }

        /// <summary>
        /// The newtheme29.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme29(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Teal.jpg"), "Granite Portable/Settings/Background/Default - Teal.jpg");
            this.progressBar1.Value = 88;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme30);
        }

        /// <summary>
        /// The newtheme30.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme30(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Teal - Menu.jpg"), "Granite Portable/Settings/Background/Default - Teal - Menu.jpg");
            this.progressBar1.Value = 89;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme31);
        }

        /// <summary>
        /// The newtheme31.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme31(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - White.jpg"), "Granite Portable/Settings/Background/Default - White.jpg");
            this.progressBar1.Value = 90;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme32);
        }

        /// <summary>
        /// The newtheme32.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme32(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - White - Menu.jpg"), "Granite Portable/Settings/Background/Default - White - Menu.jpg");
            this.progressBar1.Value = 91;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme33);
        }

        /// <summary>
        /// The newtheme33.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme33(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Yellow.jpg"), "Granite Portable/Settings/Background/Default - Yellow.jpg");
            this.progressBar1.Value = 92;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme34);
        }

        /// <summary>
        /// The newtheme34.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme34(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Yellow - Menu.jpg"), "Granite Portable/Settings/Background/Default - Yellow - Menu.jpg");
            this.progressBar1.Value = 93;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme35);
        }

        /// <summary>
        /// The newtheme35.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme35(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            // Blue comes last, after Yellow, with its menu picture fetched before the plain one.
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Blue - Menu.jpg"), "Granite Portable/Settings/Background/Default - Blue - Menu.jpg");
            this.progressBar1.Value = 94;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(newtheme36);
        }

        /// <summary>
        /// The newtheme36.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void newtheme36(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Downloading Granite Portable Theme 2.0";
            var client = new WebClient();
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/Backgr" +
    "ound/Default - Blue.jpg"), "Granite Portable/Settings/Background/Default - Blue.jpg");
            this.progressBar1.Value = 95;
            // The last picture hands over to settings, which fetches the final file of the chain.
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(settings);
        }

        /// <summary>
        /// The settings.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void settings(object sender, AsyncCompletedEventArgs e)
        {
            this.downloadfailed |= e.Error != null;
            this.updateprogress.Text = "Applying Settings";
            var client = new WebClient();
            // This overwrites settings.gp with the downloaded copy. sendusagedata reads its opt-in
            // flag from the seventh line of this file, so the next run uses the new file's value.
            client.DownloadFileAsync(new Uri("http://downloads.example/update/files1500/setting" +
    "s.gp"), "Granite Portable/Settings/settings.gp");
            // 98 leaves room for Finished to set 100 on success.
            this.progressBar1.Value = 98;
            client.DownloadFileCompleted += new AsyncCompletedEventHandler(Finished);
        }

        /// <summary>
        /// The Finished.
        /// </summary>
        /// <param name="sender">The sender<see cref="object"/>.</param>
        /// <param name="e">The e<see cref="AsyncCompletedEventArgs"/>.</param>
        private void Finished(object sender, AsyncCompletedEventArgs e)
        {
            // This adds the outcome of settings.gp, the last download. Together with the earlier
            // handlers, each download in the chain is counted exactly once.
            this.downloadfailed |= e.Error != null;
            // One failed file is enough to report the whole update as failed. Files that did
            // arrive are left in place.
            if (this.downloadfailed)
            {
                this.updateprogress.Text = "Failed";
                // Running the update again repeats every step, from the prompt onward, including
                // all the downloads.
                MessageBox.Show("Update Failed! Some files could not be downloaded. Please run the update again.");
                this.Close();
                // Returning here keeps the launcher from being started after a failed update.
                return;
            }

            this.updateprogress.Text = "Complete";
            this.progressBar1.Value = 100;
            // The message is shown whatever the vault steps in disable did. Their failures are
            // written only to Error_Log.gp and are not reported here.
            MessageBox.Show("Update Complete! The vault has been moved to Documents\\Vault. You will manually have to move your files.");
            this.Close();
            // Close does not end this method, so the launcher is still started. Its relative name
            // resolves against the current directory, where downloadlauncher saved it.
            System.Diagnostics.Process.Start("Granite Portable Launcher.exe");
        }
    }
}
