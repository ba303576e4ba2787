using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GranitePortable.Tests
{
    /// <summary>
    /// A made drive: a temp folder that is the current directory until disposed.
    /// </summary>
    sealed class Drive : IDisposable
    {
        public readonly string Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());
        private readonly string previous = Environment.CurrentDirectory;

        public Drive(params string[] folders)
        {
            Directory.CreateDirectory(Root);
            foreach (string folder in folders)
            {
                Directory.CreateDirectory(Path(folder));
            }
            Environment.CurrentDirectory = Root;
        }

        public string Path(string relative)
        {
            return System.IO.Path.Combine(Root, relative);
        }

        public void Write(string relative, string text)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path(relative)));
            File.WriteAllText(Path(relative), text);
        }

        public string Read(string relative)
        {
            return File.ReadAllText(Path(relative));
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previous;
            Directory.Delete(Root, true);
        }
    }

    /// <summary>
    /// A python3 server on this machine (Debian's http.server, or a stand-in from stubs/Servers that
    /// the build copies next to the tests), started for a test and stopped after; what it printed
    /// is read once it has stopped.
    /// </summary>
    sealed class Server : IDisposable
    {
        private readonly Process process;

        public Server(int port, string arguments)
        {
            process = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-u " + arguments)
            {
                UseShellExecute = false,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            process.ErrorDataReceived += delegate { };
            process.BeginErrorReadLine();
            for (int tries = 0; ; tries++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    return;
                }
                catch (SocketException) when (tries < 100 && !process.HasExited)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public string Printed()
        {
            Dispose();
            return process.StandardOutput.ReadToEnd();
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
            }
            process.WaitForExit(10000);
        }
    }

    /// <summary>
    /// Answers the program's message boxes and its open-file dialog from a WinForms timer, as a
    /// user would. The presses are posted, so the timer goes on ticking in the modal loops they
    /// start; past the deadline it closes every open form, so nothing waits forever.
    /// </summary>
    sealed class User : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        public bool TimedOut;
        private readonly HashSet<Form> answered = new HashSet<Form>();
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
        private readonly DateTime deadline;
        private readonly string answer;
        private readonly string fileToOpen;

        public User(string answer, string fileToOpen = null, int seconds = 60)
        {
            this.answer = answer;
            this.fileToOpen = fileToOpen;
            deadline = DateTime.Now.AddSeconds(seconds);
            timer.Tick += Tick;
            timer.Start();
        }

        private void Tick(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                if (DateTime.Now > deadline)
                {
                    TimedOut = true;
                    form.Close();
                    continue;
                }
                FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Button open = Find<Button>(form).FirstOrDefault(b => b.Text == "Open");
                if (text != null && answered.Add(form))
                {
                    Messages.Add((string)text.GetValue(form));
                    Button button = Find<Button>(form).FirstOrDefault(b => b.Text == answer) ?? Find<Button>(form).First();
                    form.BeginInvoke(new MethodInvoker(button.PerformClick));
                }
                else if (open != null && fileToOpen != null && answered.Add(form))
                {
                    // The dialog first goes to the file's folder, as it refuses a file while the
                    // folder it shows (the last one used, which a test may have removed) is gone.
                    ComboBox name = Find<ComboBox>(form).ElementAt(1);
                    form.BeginInvoke(new MethodInvoker(delegate
                    {
                        name.Text = Path.GetDirectoryName(fileToOpen);
                        open.PerformClick();
                        name.Text = fileToOpen;
                        open.PerformClick();
                    }));
                }
            }
        }

        private static IEnumerable<T> Find<T>(Control parent) where T : Control
        {
            foreach (Control control in parent.Controls)
            {
                if (control is T found)
                {
                    yield return found;
                }
                foreach (T inner in Find<T>(control))
                {
                    yield return inner;
                }
            }
        }

        public void Dispose()
        {
            timer.Dispose();
        }
    }
}
