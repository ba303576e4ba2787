namespace LF_Update_List
{
    using System;
    using System.Windows.Forms;

    static class Program
    {
        [STAThread]
        static void Main()
        {
            // On "No" the form closes itself in its constructor, which disposes it.
            Form1 form = new Form1();
            if (!form.IsDisposed)
            {
                Application.Run(form);
            }
        }
    }
}
