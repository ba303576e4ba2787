/*
 * Appends one record of the current machine to a settings file: the timestamp, machine name, user
 * name and OS version, then a blank line. The path is relative to the working directory, and the
 * directory must already exist.
 */
using System;
using System.IO;
namespace Granite_PC_Log
{
    class Program
    {
        static void Main(string[] args)
        {
            createlog();
        }

        static void createlog()
        {
            if (File.Exists("Granite Portable/Settings/Granite PC Log.gp"))
            {
                // Passing true opens the file in append mode, so earlier records are kept.
                StreamWriter log = new StreamWriter("Granite Portable/Settings/Granite PC Log.gp", true);
                log.WriteLine(DateTime.Now);
                log.WriteLine("PC Name: " + System.Environment.MachineName);
                log.WriteLine("User Name: " + System.Environment.UserName);
                log.WriteLine("OS Version: " + System.Environment.OSVersion);
                // The empty line separates consecutive records.
                log.WriteLine("");
                log.Close();
            }
            else
            {
                // Without the append flag, the file is created here.
                StreamWriter log = new StreamWriter("Granite Portable/Settings/Granite PC Log.gp");
                log.WriteLine(DateTime.Now);
                log.WriteLine("PC Name: " + System.Environment.MachineName);
                log.WriteLine("User Name: " + System.Environment.UserName);
                log.WriteLine("OS Version: " + System.Environment.OSVersion);
                log.WriteLine("");
                log.Close();
            }
            return;
        }
    }
}
