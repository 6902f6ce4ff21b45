/*
 * Registry helpers for the installer. They register or unregister a SharpShell server in the
 * registry view that matches the operating system's bitness, then notify the shell. They also
 * create or remove a per-extension ProgID named "<ext>File" under HKEY_CLASSES_ROOT, which holds
 * an open command and is what ".ext" maps to.
 */
using Microsoft.Win32;
using SharpShell;
using SharpShell.ServerRegistration;
using System;
using System.Runtime.InteropServices;

namespace IRServer
{
    class ServerTools
    {
        /// <summary>
        /// P/Invoke used after a registration change so Explorer reloads its view of shell
        /// extensions.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern void SHChangeNotify(uint wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);

        /// <summary>
        /// Picks the registration type from the operating system's bitness, not the process's.
        /// Installs and registers only when no registration info exists yet, so calling it again
        /// does nothing.
        /// </summary>
        public static void initServer(ISharpShellServer server)
        {
            RegistrationType rt;

            if (System.Environment.Is64BitOperatingSystem) //是64位操作系统
            {
                rt = RegistrationType.OS64Bit;
            }
            else //是32位操作系统
            {
                rt = RegistrationType.OS32Bit;
            }

            var sInfo = ServerRegistrationManager.GetServerRegistrationInfo(server, rt);

            if (sInfo == null)
            {
                ServerRegistrationManager.InstallServer(server, rt, true);
                ServerRegistrationManager.RegisterServer(server, rt);

                SHChangeNotify(0x8000000, 0, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Mirrors initServer in reverse order, unregistering before uninstalling, and acts only
        /// when registration info exists.
        /// </summary>
        public static void UnServer(ISharpShellServer server)
        {
            RegistrationType rt;

            if (System.Environment.Is64BitOperatingSystem) //是64位操作系统
            {
                rt = RegistrationType.OS64Bit;
            }
            else //是32位操作系统
            {
                rt = RegistrationType.OS32Bit;
            }

            var sInfo = ServerRegistrationManager.GetServerRegistrationInfo(server, rt);

            if (sInfo != null)
            {
                ServerRegistrationManager.UnregisterServer(server, rt);
                ServerRegistrationManager.UninstallServer(server, rt);

                SHChangeNotify(0x8000000, 0, IntPtr.Zero, IntPtr.Zero);
            }
        }

        /// <summary>
        /// 创建文件格式关联
        /// </summary>
        /// <param name="fileFormat">后缀带.的格式,例如 ".shtml"</param>
        /// <param name="filePath">打开该格式的程序路径</param>
        public static bool CreateFileAssociation(string fileFormat, string filePath)
        {
            // Example: ".shtml" with "C:\App\a.exe" creates HKCR\shtmlFile with default "shtml
            // File" and Shell\Open\Command set to "\"C:\App\a.exe\" \"%1\"", then sets HKCR\.shtml
            // to "shtmlFile". For ".tar.gz" only "tar" is used. A format with no dot throws
            // IndexOutOfRange. That exception, or any registry error, returns false, and keys
            // already written stay.
            bool ret = true;
            try
            {
                string fileType = fileFormat.Split('.')[1] + "File";
                RegistryKey key = Registry.ClassesRoot.CreateSubKey(fileType);
                key.SetValue("", fileFormat.Split('.')[1] + " File"); //设置指定的默认值
                key = key.CreateSubKey("Shell"); //打开文件默认行为
                key = key.CreateSubKey("Open");
                key = key.CreateSubKey("Command");
                // Quoting %1 passes a path containing spaces to the program as a single argument.
                key.SetValue("", "\"" + filePath + "\" \"%1\"");
                key = Registry.ClassesRoot.CreateSubKey(fileFormat);
                key.SetValue("", fileType);
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// 删除指定文件的关联
        /// </summary>
        /// <param name="fileFormat">后缀带.的格式,例如 ".shtml"</param>
        public static bool DelFileAssociation(string fileFormat)
        {
            // Accepts the format with or without a leading dot.
            bool ret = true;
            try
            {
                if(fileFormat.IndexOf(".")==0){
                    // Strips the leading dot, so ".dll" deletes "dllFile".
                    fileFormat = fileFormat.Substring(1);
                }
                // DeleteSubKeyTree throws when "<ext>File" is missing, so the method returns false
                // and leaves the ".ext" key untouched.
                Registry.ClassesRoot.DeleteSubKeyTree(fileFormat + "File");
                // The ".ext" key itself stays, but no longer names the deleted ProgID.
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey("." + fileFormat, true))
                {
                    // The default is cleared only while it still names this ProgID, so an
                    // extension that now maps elsewhere keeps its mapping.
                    if (key != null && fileFormat + "File" == key.GetValue("") as string)
                        key.DeleteValue("");
                }
            }
            catch
            {
                ret = false;
            }
            return ret;
        }

    }
}
