using System;
using System.Diagnostics;
using System.IO;

namespace IRViewer.Tests
{
    /// <summary>
    /// The programs the build installs into bin/ and bin/ShellEx/, run under Mono.
    /// </summary>
    static class Installed
    {
        public static string Bin
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "IRViewer.slnx")))
                    dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
                return Path.Combine(dir, "bin");
            }
        }

        public static string ShellEx
        {
            get { return Path.Combine(Bin, "ShellEx"); }
        }

        /// <summary>
        /// Runs the program in its own folder and returns what it printed.
        /// </summary>
        public static string Run(string exe, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments);
            info.WorkingDirectory = Path.GetDirectoryName(exe);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process p = Process.Start(info))
            {
                string output = p.StandardOutput.ReadToEnd();
                if (!p.WaitForExit(60000))
                    p.Kill();
                return output;
            }
        }
    }
}
