// Stand-in for the suite's launcher, another program that the update downloads and starts at its
// end. It only says that it is the stand-in and where it was started, then exits.
using System;

namespace Launcher
{
    static class Program
    {
        static void Main()
        {
            Console.WriteLine("Stand-in launcher started in " + Environment.CurrentDirectory);
        }
    }
}
