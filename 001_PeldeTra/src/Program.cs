/*
 * Command-line helper that takes an action name as its first argument and copies a file into the
 * all-users startup folder, deletes a file by name from that folder, or registers a URL protocol
 * handler under HKEY_CLASSES_ROOT. Main checks the arguments and rebuilds paths split at spaces.
 * It finds the startup folder through a shell32 call and passes the work to the copy, delete or
 * registry helpers. Results come back as an integer exit code, and exceptions are turned into
 * codes instead of being passed on.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace PeldeTra
{
    class Program
    {
        /*
            返回值说明:
            0:成功
            -1:没有任何参数
            -2:无参数
            -3:参数异常
            -4:失败
            -5:未知异常
         */

        //获取特殊目录的路径
        [DllImport("shell32.dll", EntryPoint = "SHGetSpecialFolderPath")]
        static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner, [Out] StringBuilder lpszPath, int nFolder, bool fCreate);

        /// <summary>
        /// Argument checks return -1 to -3; the action block returns 0, -4 for a failed copy,
        /// delete, registry write or unknown action, and -5 for any other exception.
        /// </summary>
        static int Main(string[] args)
        {
            try
            {
                //参数索引：0(功能名)
                if (args.Length == 0)
                {
                    Console.WriteLine("no args");
                    return -1;
                }

                if (String.IsNullOrEmpty(args[0]))
                {
                    Console.WriteLine("args is null");
                    return -2;
                }
            }
            catch (Exception )
            {
                Console.WriteLine("exception: args -3");
                return -3;
            }

            try
            {
                //将文件复制到系统全用户开机启动目录
                if ("/CopyShortCutToAllUserStartUp".Equals(args[0]) == true)
                {
                    //参数索引：0(功能名)、1(源文件完整路径)
                    string fileName = args[1];

                    // Arguments after index 1 are joined back with single spaces, so an unquoted
                    // path split by the shell is rebuilt; e.g. "C:\My", "App.lnk" becomes "C:\My
                    // App.lnk". A missing args[1] throws, and the outer catch returns -5.
                    for (int i = 2; i < args.Length; ++i)
                    {
                        fileName += " " + args[i];
                    }

                    // Only the source's file name is kept, so the copy goes straight into the
                    // startup folder under the same name.
                    string destPath = getSystemAllUserStartUpDirPath() + "\\" + Path.GetFileName(fileName);

                    return copyFile(fileName, destPath);
                }

                //删除系统全用户开机启动目录下的指定文件
                if ("/DeleteShortCutFromAllUserStartUp".Equals(args[0]) == true)
                {
                    //参数索引：0(功能名)、1(目标文件名)
                    string fileName = args[1];

                    for (int i = 2; i < args.Length; ++i)
                    {
                        fileName += " " + args[i];
                    }

                    // Only the file name part is kept, so the target stays inside the startup folder.
                    return deleteFile(getSystemAllUserStartUpDirPath() + "\\" + Path.GetFileName(fileName));
                }

                //向注册表中写入URL Scheme信息
                if ("/WriteRegistryForUrlScheme".Equals(args[0]) == true)
                {
                    //参数索引：0(功能名)、1(程序完整路径)
                    string appPath = args[1];

                    // Each writeRegistry result is collected, so a failed write ends with a
                    // return of -4.
                    bool bWritten = writeRegistry(Registry.ClassesRoot, "iFontCloud", "", "URL:iFontCloud Protocol");
                    // The non-short-circuit &= still runs each later write after one fails.
                    bWritten &= writeRegistry(Registry.ClassesRoot, "iFontCloud", "URL Protocol", "");
                    // appPath is quoted so a path with spaces stays one token, and "%1" is
                    // replaced by the invoked URL when the shell launches the handler.
                    bWritten &= writeRegistry(Registry.ClassesRoot, "iFontCloud\\DefaultIcon", "", "\"" + appPath + "\",0");
                    bWritten &= writeRegistry(Registry.ClassesRoot, "iFontCloud\\shell", "", "");
                    bWritten &= writeRegistry(Registry.ClassesRoot, "iFontCloud\\shell\\open", "", "");
                    bWritten &= writeRegistry(Registry.ClassesRoot, "iFontCloud\\shell\\open\\command", "", "\"" + appPath + "\" \"%1\"");
                    if (!bWritten)
                    {
                        return -4;
                    }
                }

                //异常的功能名
                else
                {
                    // Any other action name ends here, including one that differs only in letter
                    // case, because Equals compares ordinally.
                    Console.WriteLine("-3:" + args[0]);
                    return -4;
                }
            }
            catch (Exception )
            {
                // Reached by a missing path argument or by any exception thrown outside the
                // helpers, which catch their own errors.
                return -5;
            }

            //成功
            return 0;
        }

        //获取系统全用户开机启动目录路径
        public static string getSystemAllUserStartUpDirPath()
        {
            try
            {
                // 260 characters is the classic Windows path limit; fCreate is false, so the shell
                // does not create the folder if it is absent.
                StringBuilder sb = new StringBuilder(260);
                SHGetSpecialFolderPath(IntPtr.Zero, sb, 0x18, false);
                return sb.ToString();
            }
            catch (Exception )
            {
                // An exception, e.g. when shell32 cannot be loaded, gives an empty string instead
                // of throwing.
                return "";
            }
        }

        //拷贝文件
        public static int copyFile(string strSrcPath, string strDstPath)
        {
            try
            {
                // true lets an existing file of the same name in the destination be overwritten.
                File.Copy(strSrcPath, strDstPath, true);
            }
            catch (Exception ex)
            {
                Console.WriteLine("-4:" + ex.Message);
                return -4;
            }

            return 0;
        }

        //删除指定的文件
        public static int deleteFile(string strPath)
        {
            try
            {
                // File.Delete does not throw when the file is absent, so deleting a name that is
                // not there still returns 0.
                File.Delete(strPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine("-4:" + ex.Message);
                return -4;
            }

            return 0;
        }

        //写注册表
        static private bool writeRegistry(RegistryKey rkRoot, string strSubKey, string strKeyName, string strKeyValue)
        {
            bool bRet = false;
            RegistryKey rkSubKey = null;
            try
            {
                // Opened writable first; if it doesn't exist, CreateSubKey makes it along with any
                // missing parent keys.
                rkSubKey = rkRoot.OpenSubKey(strSubKey, true);

                if (rkSubKey == null)
                {
                    rkSubKey = rkRoot.CreateSubKey(strSubKey);
                }

                // An empty name sets the key's default value, which Main uses for the protocol
                // description and the command line.
                rkSubKey.SetValue(strKeyName, strKeyValue);

                bRet = true;

                return bRet;
            }
            catch
            {
                bRet = false;

                return bRet;
            }
            finally
            {
                // The key is closed on both the success and failure paths; it stays null if
                // opening or creating threw before assignment.
                if (rkSubKey != null)
                {
                    rkSubKey.Close();
                }
            }
        }
    }
}
