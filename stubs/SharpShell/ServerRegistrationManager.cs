// Stand-in for the SharpShell package, which NuGet does not serve: registration of a server in
// HKEY_CLASSES_ROOT through Microsoft.Win32.Registry (which Mono keeps in files).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;
using SharpShell.Attributes;

namespace SharpShell.ServerRegistration
{
    public enum RegistrationType
    {
        OS32Bit,
        OS64Bit
    }

    /// <summary>
    /// Stands for an installed server; GetServerRegistrationInfo gives null for one that is not.
    /// </summary>
    public class ServerRegistrationInfo
    {
    }

    public static class ServerRegistrationManager
    {
        private const string ThumbnailHandlerKey = @"ShellEx\{e357fccd-a995-4576-b01f-234630154e96}";

        /// <summary>
        /// Null while the server's CLSID key is absent.
        /// </summary>
        public static ServerRegistrationInfo GetServerRegistrationInfo(ISharpShellServer server, RegistrationType registrationType)
        {
            using (RegistryKey root = OpenClassesRoot(registrationType))
            using (RegistryKey key = root.OpenSubKey(ClsidKey(GetServerClsid(server))))
            {
                // This stub only checks that the CLSID key exists and returns an empty info,
                // whereas SharpShell fills the returned info with the values it finds registered
                // for the server.
                return key == null ? null : new ServerRegistrationInfo();
            }
        }

        /// <summary>
        /// Writes CLSID\{clsid}\InprocServer32 with the class, the assembly and, when asked, its CodeBase.
        /// </summary>
        public static void InstallServer(ISharpShellServer server, RegistrationType registrationType, bool codeBase)
        {
            Type type = server.GetType();
            using (RegistryKey root = OpenClassesRoot(registrationType))
            using (RegistryKey key = root.CreateSubKey(ClsidKey(GetServerClsid(server))))
            using (RegistryKey inproc = key.CreateSubKey("InprocServer32"))
            {
                // This stub writes only the name, Class, Assembly and optional CodeBase values,
                // whereas SharpShell's registration also sets the InprocServer32 default value to
                // mscoree.dll and a ThreadingModel.
                key.SetValue("", type.Name);
                inproc.SetValue("Class", type.FullName);
                inproc.SetValue("Assembly", type.Assembly.FullName);
                if (codeBase)
                    inproc.SetValue("CodeBase", type.Assembly.CodeBase);
            }
        }

        public static void UninstallServer(ISharpShellServer server, RegistrationType registrationType)
        {
            using (RegistryKey root = OpenClassesRoot(registrationType))
                root.DeleteSubKeyTree(ClsidKey(GetServerClsid(server)), false);
        }

        /// <summary>
        /// Points the handler key of each associated extension (or its class) at the server's CLSID.
        /// </summary>
        public static void RegisterServer(ISharpShellServer server, RegistrationType registrationType)
        {
            using (RegistryKey root = OpenClassesRoot(registrationType))
            {
                foreach (string handlerKey in GetHandlerKeys(server, root, true))
                {
                    using (RegistryKey key = root.CreateSubKey(handlerKey))
                        key.SetValue("", GetServerClsid(server).ToString("B"));
                }
            }
        }

        public static void UnregisterServer(ISharpShellServer server, RegistrationType registrationType)
        {
            using (RegistryKey root = OpenClassesRoot(registrationType))
            {
                foreach (string handlerKey in GetHandlerKeys(server, root, false))
                    root.DeleteSubKeyTree(handlerKey, false);
            }
        }

        /// <summary>
        /// A thumbnail handler: ext\ShellEx\{e357fccd-...}; a context menu: class\ShellEx\ContextMenuHandlers\name.
        /// </summary>
        private static List<string> GetHandlerKeys(ISharpShellServer server, RegistryKey root, bool mustHaveClass)
        {
            Type type = server.GetType();
            List<string> keys = new List<string>();
            foreach (COMServerAssociationAttribute attribute in type.GetCustomAttributes(typeof(COMServerAssociationAttribute), true))
            {
                foreach (string extension in attribute.Associations)
                {
                    string name = extension;
                    if (attribute.AssociationType == AssociationType.ClassOfExtension)
                    {
                        name = GetClassOfExtension(root, extension);
                        if (name == null)
                        {
                            if (mustHaveClass)
                                throw new InvalidOperationException("No class is registered for " + extension);
                            continue;
                        }
                    }
                    if (server is SharpThumbnailHandler.SharpThumbnailHandler)
                        keys.Add(name + "\\" + ThumbnailHandlerKey);
                    else
                        keys.Add(name + @"\ShellEx\ContextMenuHandlers\" + type.Name);
                }
            }
            return keys;
        }

        private static string GetClassOfExtension(RegistryKey root, string extension)
        {
            using (RegistryKey key = root.OpenSubKey(extension))
                return key == null ? null : key.GetValue("") as string;
        }

        /// <summary>
        /// The type's [Guid], else a GUID made from its full name (under Mono Type.GUID is all zeros
        /// for a type without [Guid]).
        /// </summary>
        private static Guid GetServerClsid(ISharpShellServer server)
        {
            Type type = server.GetType();
            object[] guids = type.GetCustomAttributes(typeof(GuidAttribute), false);
            if (guids.Length > 0)
                return new Guid(((GuidAttribute)guids[0]).Value);
            using (MD5 md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(type.FullName)));
        }

        private static string ClsidKey(Guid clsid)
        {
            return @"CLSID\" + clsid.ToString("B");
        }

        private static RegistryKey OpenClassesRoot(RegistrationType registrationType)
        {
            return RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot,
                registrationType == RegistrationType.OS64Bit ? RegistryView.Registry64 : RegistryView.Registry32);
        }
    }
}
