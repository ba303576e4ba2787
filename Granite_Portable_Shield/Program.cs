/*
 * Starts Granite Portable Shield with the Add_ons form as its main window.
 */
using System;
using System.Windows.Forms;

namespace Granite_Portable_Shield
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new Add_ons());
        }
    }
}
