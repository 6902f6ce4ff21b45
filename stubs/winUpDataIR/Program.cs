// Stand-in for the product's conversion tool that the context menu starts: it prints the command
// and the paths it was started with and appends the same line to winUpDataIR.log beside itself.
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace winUpDataIR
{
    static class Program
    {
        /// <summary>
        /// The arguments are the command, then the paths, each quoted and followed by '|'.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: winUpDataIR <command> \"path\"|\"path\"|");
                return 1;
            }
            StringBuilder line = new StringBuilder(args[0] + " ");
            string paths = string.Join(" ", args, 1, args.Length - 1);
            foreach (string path in paths.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                line.Append("\"" + path + "\"|");

            Console.WriteLine(line);
            // Started as "...\winUpDataIR.exe" under Mono, the backslash is part of the path it was given.
            string exe = Assembly.GetEntryAssembly().Location.Replace('\\', Path.DirectorySeparatorChar);
            string log = Path.Combine(Path.GetDirectoryName(exe), "winUpDataIR.log");
            File.AppendAllText(log, line + Environment.NewLine);
            return 0;
        }
    }
}
