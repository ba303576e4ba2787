using System.IO;
using Xunit;

namespace GranitePortable.Tests
{
    public class UpdateTests
    {
        [Fact]
        public void NoEndsTheUpdateWithoutTouchingTheDrive()
        {
            using (Drive drive = new Drive("Granite Portable/Settings"))
            using (User user = new User("No"))
            {
                typeof(LF_Update_List.Form1).Assembly.EntryPoint.Invoke(null, null);
                Assert.False(user.TimedOut);
                Assert.StartsWith("Version 2.0 of Granite Portable is available.", Assert.Single(user.Messages));
                Assert.False(Directory.Exists(drive.Path("Documents")));
            }
        }
    }
}
