using System;
using System.Diagnostics;
using System.IO;

namespace FontManager.Tests
{
    // Runs the project's programs as their user does: under mono, with MONO_IOMAP=all.
    static class TestProcess
    {
        /// <summary>
        /// Walks up from the test binaries to the folder holding FontManager.sln. With no such
        /// folder, dir is null and reading FullName throws.
        /// </summary>
        public static string RepoRoot
        {
            get
            {
                var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                while (dir != null && !File.Exists(Path.Combine(dir.FullName, "FontManager.sln"))) dir = dir.Parent;
                return dir.FullName;
            }
        }

        public static string Exe(string project, string name)
        {
            // e.g. <root>/001_PeldeTra/bin/Debug/net48/PeldeTra.exe.
            return Path.Combine(RepoRoot, project, "bin", Configuration, "net48", name);
        }

        public static string Configuration
        {
            // Release only when the tests' own path has a Release segment, else Debug, so the
            // programs must be built in the same configuration.
            get { return AppDomain.CurrentDomain.BaseDirectory.Contains(Path.DirectorySeparatorChar + "Release" + Path.DirectorySeparatorChar) ? "Release" : "Debug"; }
        }

        public static int RunMono(string exe, string env, out string stdout, params string[] args)
        {
            var psi = new ProcessStartInfo("mono") { UseShellExecute = false, RedirectStandardOutput = true };
            psi.ArgumentList_Add(exe, args);
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            // env is "NAME=value;NAME=value", split at the first '=', so a value may hold '=' but
            // not ';'. Null or empty adds nothing.
            foreach (var pair in (env ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                psi.EnvironmentVariables[pair.Substring(0, eq)] = pair.Substring(eq + 1);
            }
            using (var p = Process.Start(psi))
            {
                // Reading stdout to its end before waiting keeps a full pipe from blocking the
                // child.
                stdout = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                // e.g. an exit code of 252 reads as -4.
                return (sbyte)p.ExitCode; // Linux keeps the low byte of Main's return value
            }
        }

        /// <summary>
        /// The exe comes first. Every argument is wrapped in double quotes, with an inner quote
        /// written as \".
        /// </summary>
        static void ArgumentList_Add(this ProcessStartInfo psi, string exe, string[] args)
        {
            var quoted = new System.Text.StringBuilder("\"" + exe + "\"");
            foreach (var a in args) quoted.Append(" \"").Append(a.Replace("\"", "\\\"")).Append('"');
            psi.Arguments = quoted.ToString();
        }
    }
}
