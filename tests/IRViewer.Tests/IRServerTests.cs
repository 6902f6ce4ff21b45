/*
 * Drives IRServer.exe through Installed.Run against a throwaway copy of bin/, then reads
 * HKEY_CLASSES_ROOT to check what each command wrote or removed. LayOutBin builds the copy and
 * returns the server path, and Value reads a key's default value. The single test starts with an
 * uninstall to clear entries left by earlier runs. It then checks install, uninstall, and an
 * uninstall with the preview dll moved away. Every step shares the machine's registry, so the
 * steps only hold in this order.
 */
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace IRViewer.Tests
{
    public class IRServerTests
    {
        /// <summary>
        /// The default value of this GUID-named ShellEx subkey is read after install and treated as
        /// a CLSID.
        /// </summary>
        const string ThumbnailKey = @".hir\ShellEx\{e357fccd-a995-4576-b01f-234630154e96}";
        const string ContextMenuKey = @"hirFile\ShellEx\ContextMenuHandlers\HirContextMenu";

        /// <summary>
        /// Returns null when the key is absent or its default value is not a string, so a null
        /// assert means the entry is gone.
        /// </summary>
        static string Value(string key)
        {
            using (RegistryKey k = Registry.ClassesRoot.OpenSubKey(key))
                return k == null ? null : k.GetValue("") as string;
        }

        /// <summary>
        /// A folder laid out as bin/ is: the program in it, IRServer and the extensions in ShellEx/.
        /// </summary>
        static string LayOutBin(out string program)
        {
            // A random folder name gives each run a fresh copy of bin/.
            string bin = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string shellEx = Directory.CreateDirectory(Path.Combine(bin, "ShellEx")).FullName;
            // File.Copy throws if the build did not put any one of these files into bin/ShellEx.
            foreach (string file in new string[] { "IRServer.exe", "WindowsFilePreviewLib.dll", "WindowsContextMenu.dll", "SharpShell.dll", "libshell32.so" })
                File.Copy(Path.Combine(Installed.ShellEx, file), Path.Combine(shellEx, file));
            program = Path.Combine(bin, "Viewer.exe");
            // Viewer.exe only has to exist at this path. It stays empty and is never run, and its
            // path is what the open command must quote.
            File.WriteAllText(program, "");
            return Path.Combine(shellEx, "IRServer.exe");
        }

        [Fact]
        public void InstallsAndUninstallsBothServersAndTheAssociations()
        {
            string program;
            string server = LayOutBin(out program);
            // Expected open command: the quoted program, then the quoted %1 placeholder.
            string command = "\"" + program + "\" \"%1\"";
            // Clears registrations from an earlier run; its output is ignored.
            Installed.Run(server, "-unServer");

            // An unknown switch prints nothing and registers nothing, checked here on .zzqq.
            Assert.Equal("", Installed.Run(server, "-other zzqq"));
            Assert.Null(Value(".zzqq"));

            // With a *.abcd pattern, install registers .hir plus the extra extension, each
            // pointing at an <ext>File ProgID.
            Assert.Contains("SHChangeNotify 0x8000000", Installed.Run(server, "-insServer *.abcd"));
            Assert.Equal("hirFile", Value(".hir"));
            Assert.Equal("abcdFile", Value(".abcd"));
            Assert.Equal(command, Value(@"hirFile\Shell\Open\Command"));
            Assert.Equal(command, Value(@"abcdFile\Shell\Open\Command"));
            // The CLSIDs come from the registry rather than being fixed, so the CLSID checks
            // follow whatever the server wrote.
            string thumbnail = Value(ThumbnailKey);
            string contextMenu = Value(ContextMenuKey);
            Assert.Equal("HirPreviewHandler", Value(@"CLSID\" + thumbnail));
            Assert.Equal("HirContextMenu", Value(@"CLSID\" + contextMenu));

            // Uninstall is given the same pattern so the abcd entries are removed too.
            Installed.Run(server, "-unServer *.abcd");
            Assert.Null(Value("hirFile"));
            Assert.Null(Value("abcdFile"));
            Assert.Null(Value(ThumbnailKey));
            Assert.Null(Value(@"CLSID\" + thumbnail));
            Assert.Null(Value(@"CLSID\" + contextMenu));
            Assert.Null(Value(".hir"));
            Assert.Null(Value(".abcd"));

            // Without the preview dll, uninstall still removes the context menu.
            Installed.Run(server, "-insServer");
            string preview = Path.Combine(Path.GetDirectoryName(server), "WindowsFilePreviewLib.dll");
            // Renaming the dll leaves it unavailable to the server during the next uninstall.
            File.Move(preview, preview + ".off");
            Installed.Run(server, "-unServer");
            Assert.Null(Value(@"CLSID\" + contextMenu));
            File.Move(preview + ".off", preview);
            // With the dll back, a second uninstall clears the thumbnail CLSID as well.
            Installed.Run(server, "-unServer");
            Assert.Null(Value(@"CLSID\" + thumbnail));
        }
    }
}
