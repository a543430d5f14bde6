/*
 * Declares the shell32 SHGetSpecialFolderPath export, which fills a caller-supplied StringBuilder
 * with a special folder's path.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace FontManagerClient.App_Code.Lib
{
    class AR_LibShell32
    {
        // 获取文件路径
        [DllImport("shell32.dll")]
        public static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [Out] StringBuilder lpszPath, int nFolder, bool fCreate);
    }
}
