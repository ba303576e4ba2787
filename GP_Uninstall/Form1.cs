/*
 * Removes a portable install laid out under the current working directory. A button click disables
 * the button and runs beginuninstall synchronously. That method works through a fixed list of
 * steps, each in its own try with an empty catch, so a failing step never stops the ones after it.
 * It first gives the current user ownership and full control of the settings data files and a
 * braced vault folder, then renames the vault and deletes the program folders and files. It then
 * takes ownership of the drive root and clears attributes and desktop.ini files in the Documents
 * folders. The progress bar is the only state the steps share, and it is set to fixed values
 * rising to 100 before a closing message.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using ProcessPrivileges;
namespace GP_Uninstall
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            // Adds the Library subfolder to the assembly probing path before any other code runs,
            // so a referenced assembly kept there can be found when beginuninstall first uses its
            // types.
            AppDomain.CurrentDomain.AppendPrivatePath(@"Library/");
            InitializeComponent();
        }
        /// <summary>
        /// Every path is relative, so the result depends on the process's current directory. In the
        /// early blocks the progress value is set after the call, so a step that throws leaves the
        /// bar at its previous value. From 200 on, many blocks set it before the call, so the bar
        /// advances even when that step fails.
        /// </summary>
        private void beginuninstall()
        {
            //Take owner ship
            try
            {
                // The take-ownership privilege is enabled only for this using scope, which holds
                // just the owner change. The access rule below is written after the scope ends.
                using (PrivilegeEnabler privilegeEnabler = new PrivilegeEnabler(Process.GetCurrentProcess(), Privilege.TakeOwnership))
                {
                    // A fresh DirectorySecurity with only the owner set means this call writes the
                    // owner and nothing else, leaving the existing access list in place.
                    DirectorySecurity directorySecurity = new DirectorySecurity();
                    directorySecurity.SetOwner(WindowsIdentity.GetCurrent().User);
                    Directory.SetAccessControl("Granite Portable/Settings/data.gp", directorySecurity);
                }
                string filename = "Granite Portable/Settings/data.gp";
                FileSystemAccessRule fsar = new
                FileSystemAccessRule(WindowsIdentity.GetCurrent().User,
               FileSystemRights.FullControl, AccessControlType.Allow);
                // The existing access rules are loaded and kept; the rule added below gives the
                // current user, now the owner, full control on top of them.
                DirectorySecurity directorySecurity1 = new
                DirectorySecurity(filename, AccessControlSections.Access);
                directorySecurity1.AddAccessRule(fsar);
                Directory.SetAccessControl(filename, directorySecurity1);
                // This is reached only if both the owner change and the rule update succeeded. If
                // either throws, the bar stays at 0.
                progressBar1.Value = 5;
            }
            catch
            {

            }
            //Take owner ship
            try
            {
                // The same owner-then-rule sequence as above, applied to the second settings data
                // file. A failure here is skipped and does not affect the first file.
                using (PrivilegeEnabler privilegeEnabler = new PrivilegeEnabler(Process.GetCurrentProcess(), Privilege.TakeOwnership))
                {
                    DirectorySecurity directorySecurity = new DirectorySecurity();
                    directorySecurity.SetOwner(WindowsIdentity.GetCurrent().User);
                    Directory.SetAccessControl("Granite Portable/Settings/data1.gp", directorySecurity);
                }
                string filename = "Granite Portable/Settings/data1.gp";
                FileSystemAccessRule fsar = new
                FileSystemAccessRule(WindowsIdentity.GetCurrent().User,
               FileSystemRights.FullControl, AccessControlType.Allow);
                DirectorySecurity directorySecurity1 = new
                DirectorySecurity(filename, AccessControlSections.Access);
                directorySecurity1.AddAccessRule(fsar);
                Directory.SetAccessControl(filename, directorySecurity1);
                progressBar1.Value = 10;
            }
            catch
            {

            }
            //Take owner ship
            try
            {
                using (PrivilegeEnabler privilegeEnabler = new PrivilegeEnabler(Process.GetCurrentProcess(), Privilege.TakeOwnership))
                {
                    DirectorySecurity directorySecurity = new DirectorySecurity();
                    directorySecurity.SetOwner(WindowsIdentity.GetCurrent().User);
                    // Access is taken on the folder under its braced name. This comes before the
                    // move below, so the move runs with the user as owner holding full control.
                    Directory.SetAccessControl("Documents/Vault.{2559a1f2-21d7-11d4-bdaf-00c04f60b9f0}", directorySecurity);
                }
                string filename = "Documents/Vault.{2559a1f2-21d7-11d4-bdaf-00c04f60b9f0}";
                FileSystemAccessRule fsar = new
                FileSystemAccessRule(WindowsIdentity.GetCurrent().User,
               FileSystemRights.FullControl, AccessControlType.Allow);
                DirectorySecurity directorySecurity1 = new
                DirectorySecurity(filename, AccessControlSections.Access);
                directorySecurity1.AddAccessRule(fsar);
                Directory.SetAccessControl(filename, directorySecurity1);
                progressBar1.Value = 15;
            }
            catch
            {
            }
            try
            {
                //Rename
                DirectoryInfo dInfo = new DirectoryInfo("Documents/Vault.{2559a1f2-21d7-11d4-bdaf-00c04f60b9f0}");
                // MoveTo renames in place. It throws if Documents/Vault already exists, and then
                // the folder keeps its braced name and later steps on Documents/Vault act on
                // whatever folder has that name.
                dInfo.MoveTo("Documents/Vault");
                progressBar1.Value = 20;
            }
            catch
            {
                //We tried
            }
            try
            {
                progressBar1.Value = 22;
                // FileAttributes.Normal replaces every other attribute flag, clearing hidden,
                // system and read-only in one call.
                System.IO.File.SetAttributes("Documents/Vault", FileAttributes.Normal);
            }
            catch
            {
                //We tried
            }
            try
            {
                //Delete the Programs folder
                Directory.Delete("Granite Portable/Programs", true);
                progressBar1.Value = 24;
            }
            catch
            {
                //We tried
            }
            try
            {
                //Delete the Settings folder
                Directory.Delete("Granite Portable/Settings", true);
                progressBar1.Value = 28;
            }
            catch
            {
                //We tried
            }
            try
            {
                //Delete the Library folder
                Directory.Delete("Granite Portable/Library", true);
                progressBar1.Value = 30;
            }
            catch
            {
                //We tried
            }
            try
            {
                //Delete the Granite Portable Shield.exe
                File.Delete("Granite Portable/Granite Portable Shield.exe");
                progressBar1.Value = 35;
            }
            catch
            {
                //We tried
            }
            try
            {
                //Delete the GP_Update
                File.Delete("Granite Portable/GP_Update.exe");
                progressBar1.Value = 40;
            }
            catch
            {
                //We tried
            }
            try
            {
                //Delete the EULA.txt
                File.Delete("Granite Portable/EULA.txt");
                progressBar1.Value = 45;
            }
            catch
            {
                //We tried 
            }
            try
            {
                //Delete the Icons folder
                Directory.Delete("Granite Portable/Icons", true);
                progressBar1.Value = 50;
            }
            catch
            {
                //We tried
            }
            try
            {
                //Delete the Read Me.txt
                File.Delete("Granite Portable/Read Me.txt");
                progressBar1.Value = 55;
            }
            catch
            {
                //We tried 
            }
            try
            {
                //Delete the Granite Portable Shield.exe.config
                File.Delete("Granite Portable/Granite Portable Shield.exe.config");
                progressBar1.Value = 60;
            }
            catch
            {
                //We tried
            }
            //Take ownership
            try
            {
                using (PrivilegeEnabler privilegeEnabler = new PrivilegeEnabler(Process.GetCurrentProcess(), Privilege.TakeOwnership))
                {
                    DirectorySecurity directorySecurity = new DirectorySecurity();
                    directorySecurity.SetOwner(WindowsIdentity.GetCurrent().User);
                    // The root of the current directory is taken here. For a current directory of
                    // E:\Tools the target is E:\, so ownership is taken on the drive root itself.
                    Directory.SetAccessControl(System.IO.Path.GetPathRoot(System.Environment.CurrentDirectory), directorySecurity);
                }
                string filename = System.IO.Path.GetPathRoot(System.Environment.CurrentDirectory);
                FileSystemAccessRule fsar = new
                FileSystemAccessRule(WindowsIdentity.GetCurrent().User,
               FileSystemRights.FullControl, AccessControlType.Allow);
                DirectorySecurity directorySecurity1 = new
                DirectorySecurity(filename, AccessControlSections.Access);
                directorySecurity1.AddAccessRule(fsar);
                // The rule is added to the root's existing access list, as with the folders above.
                // The result is the same as for the earlier steps: the user is owner and holds
                // full control.
                Directory.SetAccessControl(filename, directorySecurity1);
                progressBar1.Value = 65;
            }
            catch
            {

            }
            try
            {
                //Delete the launcher
                File.Delete("Granite Portable Launcher.exe");
                progressBar1.Value = 70;
            }
            catch
            {
                //We tried 
            }
            try
            {
                //Delete the Fonts folder
                Directory.Delete("Granite Portable/Fonts", true);
                progressBar1.Value = 75;
            }
            catch
            {
                //We tried
            }
            //Unhide the autorun.inf
            try
            {
                // Attributes are cleared before the delete below because a read-only flag would
                // make File.Delete throw.
                File.SetAttributes("autorun.inf", FileAttributes.Normal);
                progressBar1.Value = 79;
            }
            catch
            {
                //We tried
            }
            try
            {
                //Delete the autorun.inf
                File.Delete("autorun.inf");
                progressBar1.Value = 80;
            }
            catch
            {
                //We tried 
            }
            //Unhide the Vault
            try
            {
                progressBar1.Value = 81;
                // This repeats the earlier attribute clear on the vault. If that one failed, it
                // gets a second try after the deletions above.
                File.SetAttributes("Documents/Vault", FileAttributes.Normal);
            }
            catch
            {
                //We tried
            }
            //Unlock all folders
            try
            {
                //desktop.ini
                progressBar1.Value = 82;
                // Each Documents folder is handled in the same three steps: clear desktop.ini's
                // attributes, clear the folder's own attributes, then delete desktop.ini. The
                // progress value is set before each call, so the bar climbs from 82 to 99 whether
                // or not the calls succeed.
                File.SetAttributes("Granite Portable/desktop.ini", FileAttributes.Normal);
            }
            catch
            {
                //We tried
            }
            try
            {
                //Granite Portable
                progressBar1.Value = 83;
                File.SetAttributes("Granite Portable/", FileAttributes.Normal);
            }
            catch
            {
                //We tried
            }
            try
            {
                //Delete desktop.ini
                progressBar1.Value = 84;
                // The attribute clear at 375 comes before this delete, so a read-only desktop.ini
                // no longer blocks it.
                File.Delete("Granite Portable/desktop.ini");
            }
            catch
            {
                //We tried 
            }
            try
            {
                //desktop.ini
                progressBar1.Value = 85;
                // This step and the two after it apply the same clear-attributes-then-delete
                // sequence to the Music folder.
                File.SetAttributes("Documents/Music/desktop.ini", FileAttributes.Normal);
            }
            catch
            {
                //We tried
            }
            try
            {
                //Music
                progressBar1.Value = 86;
                File.SetAttributes("Documents/Music/", FileAttributes.Normal);
            }
            catch
            {
                //We tried
            }
            try
            {
                //delete desktop.ini
                progressBar1.Value = 87;
                File.Delete("Documents/Music/desktop.ini");
            }
            catch
            {
                //We tried
            }
            try
            {
                //desktop.ini
                progressBar1.Value = 88;
                // This step and the two after it apply the sequence to the Pictures folder.
                File.SetAttributes("Documents/Pictures/desktop.ini", FileAttributes.Normal);
            }
            catch
            {
                //We tried
            }
            try
            {
                //Pictures
                progressBar1.Value = 89;
                File.SetAttributes("Documents/Pictures/", FileAttributes.Normal);
            }
            catch
            {
                //We tried
            }
            try
            {
                progressBar1.Value = 90;
                File.Delete("Documents/Pictures/desktop.ini");
            }
            catch
            {
                //We tried
            }
            try
            {
                //desktop.ini
                progressBar1.Value = 91;
                // This step and the two after it apply the sequence to the Videos folder.
                File.SetAttributes("Documents/Videos/desktop.ini", FileAttributes.Normal);
            }
            catch
            {
                //We tried
            }
            try
            {
                //Videos
                progressBar1.Value = 92;
                File.SetAttributes("Documents/Videos/", FileAttributes.Normal);
            }
            catch
            {
                //We tried
            }
            try
            {
                progressBar1.Value = 93;
                File.Delete("Documents/Videos/desktop.ini");
            }
            catch
            {
                //We tried
            }
            try
            {
                //desktop.ini
                progressBar1.Value = 94;
                // This step and the two after it handle Documents itself, which runs after its
                // subfolders.
                File.SetAttributes("Documents/desktop.ini", FileAttributes.Normal);
            }
            catch
            {
                //We tried
            }
            try
            {
                //Documents
                progressBar1.Value = 95;
                File.SetAttributes("Documents/", FileAttributes.Normal);
            }
            catch
            {
                //We tried
            }
            try
            {
                progressBar1.Value = 96;
                File.Delete("Documents/desktop.ini");
            }
            catch
            {
                //We tried
            }
            try
            {
                //desktop.ini
                progressBar1.Value = 97;
                // The Downloads folder gets the same three steps; the last of them sets the bar to
                // 99 before its delete.
                File.SetAttributes("Documents/Downloads/desktop.ini", FileAttributes.Normal);
            }
            catch
            {
                //We tried
            }
            try
            {
                //Downloads
                progressBar1.Value = 98;
                File.SetAttributes("Documents/Downloads/", FileAttributes.Normal);
            }
            catch
            {
                //We tried
            }
            try
            {
                progressBar1.Value = 99;
                File.Delete("Documents/Downloads/desktop.ini");
            }
            catch
            {
                //We tried
            }
            // The bar is set to 100 unconditionally, so a full bar does not mean every step
            // succeeded. This is why the message tells the user some files may remain.
            progressBar1.Value = 100;
            DialogResult dialogResult = MessageBox.Show("Finished! But some files must be deleted manually.", "Granite Portable", MessageBoxButtons.OK);
            if (dialogResult == DialogResult.OK)
            {
                // The box offers only an OK button. Once it is dismissed with OK, the form closes.
                this.Close();
            }
        }

        /// <summary>
        /// The button is disabled before the sequence starts and is never re-enabled, so the
        /// uninstall runs only once per form.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            button1.Enabled = false;
            beginuninstall();
        }
    }
}
