/*
 * Gives access to shell folders, by a special-folder path lookup and through a late-bound
 * Shell.Application object.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace FontManagerClient
{
    public class ARAP_LibShell32
    {
        /// <summary>
        /// Writes the path into lpszPath, so the StringBuilder needs enough capacity before the
        /// call.
        /// </summary>
        [DllImport("shell32.dll")]
        public static extern bool SHGetSpecialFolderPath(
            IntPtr hwndOwner,
            [Out] System.Text.StringBuilder lpszPath,
            int nFolder,
            bool fCreate);

        /// <summary>
        /// Creates the COM shell object from its ProgID and calls NameSpace on it through
        /// reflection.
        /// </summary>
        public static Shell32.Folder GetShell32NameSpace(object folder)
        {
            Type shellAppType = Type.GetTypeFromProgID("Shell.Application");
            object shell = Activator.CreateInstance(shellAppType);
            return (Shell32.Folder)shellAppType.InvokeMember("NameSpace",
                System.Reflection.BindingFlags.InvokeMethod, null, shell, new object[] { folder });
        }
    }
}
