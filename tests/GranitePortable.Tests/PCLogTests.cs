/*
 * Runs the Granite_PC_Log program twice through its entry point on a Drive that holds Granite
 * Portable/Settings. It checks that each run appends a five-line entry about this PC to Granite PC
 * Log.gp.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace GranitePortable.Tests
{
    public class PCLogTests
    {
        [Fact]
        public void EachRunAppendsAnEntryAboutThisPC()
        {
            using (Drive drive = new Drive("Granite Portable/Settings"))
            {
                MethodInfo main = Assembly.Load("Granite_PC_Log").EntryPoint;
                main.Invoke(null, new object[] { new string[0] });
                string[] first = File.ReadAllLines(drive.Path("Granite Portable/Settings/Granite PC Log.gp"));
                Assert.Equal(5, first.Length);
                // Parse throws, and so fails the test, when the first line is not a date.
                DateTime.Parse(first[0]);
                Assert.Equal("PC Name: " + Environment.MachineName, first[1]);
                Assert.Equal("User Name: " + Environment.UserName, first[2]);
                Assert.Equal("OS Version: " + Environment.OSVersion, first[3]);
                Assert.Equal("", first[4]);

                main.Invoke(null, new object[] { new string[0] });
                string[] both = File.ReadAllLines(drive.Path("Granite Portable/Settings/Granite PC Log.gp"));
                // The second run appends and does not rewrite: both has 10 lines, its first 5
                // equal the first entry, both[5] is the new time, and both[6..9] equal
                // first[1..4].
                Assert.Equal(first, both.Take(5));
                Assert.Equal(first.Skip(1), both.Skip(6));
            }
        }
    }
}
