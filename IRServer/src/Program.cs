/*
 * Registers or unregisters two optional SharpShell shell-extension DLLs that sit next to the
 * executable, based on a first argument of "-insServer" or "-unServer". An optional second
 * argument adds one extra extension. Each DLL is loaded through MEF by insServer, which passes the
 * server to ServerTools and returns it. For the preview DLL, the returned server's type supplies
 * the extensions to associate or unassociate. Installation points those extensions at an
 * executable found in the parent of the startup directory. Failures are reported in message boxes
 * rather than thrown.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Windows.Forms;
using SharpShell;
using SharpShell.Attributes;
using SharpShell.ServerRegistration;

namespace IRServer
{
    class Program
    {
        /// <summary>
        /// With no arguments, or with a first argument that is neither switch, the program exits
        /// without any message.
        /// </summary>
        static void Main(string[] args)
        {
            if (args != null && args.Length > 0)
            {
                string optType = args[0];//操作类型

                // When this stays empty, both association helpers skip the extra extension.
                string otherExt = "";//安装: 外部文件格式。实例:*.dll、*.shtml、*.abcd、abcd
                if (args.Length > 1)
                {
                    // "abcd", ".abcd" and "*.abcd" all become ".abcd".
                    otherExt = "." + args[1].Substring(args[1].LastIndexOf('.') + 1);
                }

                if (optType == "-insServer")
                {
                    // insServer runs before CreateFileAssociation, so an exception during
                    // registration skips the association step and reaches the catch.
                    string path1 = Application.StartupPath + "\\WindowsFilePreviewLib.dll";
                    if (File.Exists(path1))
                    {
                        try
                        {
                            if (!CreateFileAssociation(insServer(path1, true), otherExt))
                            {
                                MessageBox.Show("Install Preview server error: file association failed");
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Install Preview server error:" + ex.Message);
                        }
                    }

                    // The context menu DLL gets no file association, and a failure here does not
                    // undo the preview install above.
                    string path2 = Application.StartupPath + "\\WindowsContextMenu.dll";
                    if (File.Exists(path2))
                    {
                        try
                        {
                            insServer(path2, true);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Install ContextMenu server error:" + ex.Message);
                        }
                    }
                }
                else if (optType == "-unServer")
                {
                    // As on install, each dll is optional and has its own try.
                    string path1 = Application.StartupPath + "\\WindowsFilePreviewLib.dll";
                    if (File.Exists(path1))
                    {
                        try
                        {
                            // Unregistering and deleting associations share one try, so an
                            // unregister exception leaves the associations in place.
                            DeleteFileAssociation(insServer(path1, false), otherExt);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Uninstall Preview server error:" + ex.Message);
                        }
                    }

                    string path2 = Application.StartupPath + "\\WindowsContextMenu.dll";
                    if (File.Exists(path2))
                    {
                        try
                        {
                            insServer(path2, false);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("Uninstall ContextMenu server error:" + ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a catalog from this one assembly and takes its single ISharpShellServer export.
        /// GetExport throws when there is no export or more than one, and the caller's message box
        /// reports it. The instance is returned so the caller can read its type's association
        /// attribute.
        /// </summary>
        static ISharpShellServer insServer(string path, bool install)
        {
            var catalog = new AssemblyCatalog(Path.GetFullPath(path));
            var container = new CompositionContainer(catalog);
            var server = container.GetExport<ISharpShellServer>().Value;

            if (install)
            {
                ServerTools.initServer(server);
            }
            else
            {
                ServerTools.UnServer(server);
            }
            return server;
        }

        /// <summary>
        /// 创建文件格式关联
        /// </summary>
        /// <param name="server"></param>
        static bool CreateFileAssociation(ISharpShellServer server, string otherExt)
        {
            // When no associations come back as null, nothing is written and false is returned.
            var associations = COMServerAssociationAttribute.GetAssociations(server.GetType());

            if (associations != null)
            {
                // The target program is searched for among the executables in the parent of the
                // startup directory, skipping the three named helper programs.
                var dir = new System.IO.DirectoryInfo(Application.StartupPath);
                var parentDir = dir.Parent;
                var files = parentDir.GetFiles("*.exe");
                // The loop returns on the first file that passes the filter, so only one program
                // receives the associations. GetFiles gives no guaranteed order. If no file
                // passes, false is returned.
                foreach (var file in files)
                {
                    if (file.Name != "winUpDataIR.exe" &&
                        file.Name != "uninst.exe" &&
                        file.Name != "AutoUpdate.exe")
                    {
                        // Keeping the call to the left of && ret means every extension is still
                        // attempted after an earlier one fails.
                        bool ret = true;
                        // 每个扩展名分别关联
                        foreach (string associate in associations)
                            ret = ServerTools.CreateFileAssociation(associate, file.FullName) && ret;
                        if (!String.IsNullOrEmpty(otherExt))
                        {
                            ServerTools.CreateFileAssociation(otherExt, file.FullName);
                        }

                        // Reports only the result for the server's own extensions. The outcome for
                        // the extra extension is ignored.
                        return ret;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 删除文件格式关联
        /// </summary>
        /// <param name="server"></param>
        static bool DeleteFileAssociation(ISharpShellServer server, string otherExt)
        {
            // Deletion needs no program path, so unlike creation it does not search for an
            // executable.
            var associations = COMServerAssociationAttribute.GetAssociations(server.GetType());

            if (associations != null)
            {
                // As on creation, every extension is attempted, and any single failure makes the
                // result false.
                bool ret = true;
                foreach (string associate in associations)
                    ret = ServerTools.DelFileAssociation(associate) && ret;

                if (!String.IsNullOrEmpty(otherExt))
                {
                    ServerTools.DelFileAssociation(otherExt);
                }

                return ret;
            }
            return false;
        }
    }
}
