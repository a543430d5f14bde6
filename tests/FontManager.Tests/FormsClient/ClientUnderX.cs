using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace FontManager.Tests.FormsClient
{
    // Starts the Windows Forms client as its user does (mono, MONO_IOMAP=all) from a fresh copy of its build
    // folder, on an X server of its own, and reads what it shows through libX11. Kills what it started.
    sealed class ClientUnderX : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "formsclient-" + Guid.NewGuid().ToString("N"));
        readonly Process xvfb;
        readonly string display;
        readonly List<Process> started = new List<Process>();

        public ClientUnderX()
        {
            // The client build is taken from the same configuration as this test's own output
            // folder: Release if that path holds a Release folder, else Debug.
            string config = AppDomain.CurrentDomain.BaseDirectory.Contains(Path.DirectorySeparatorChar + "Release" + Path.DirectorySeparatorChar) ? "Release" : "Debug";
            CopyDir(Path.Combine(TestProcess.RepoRoot, "002_FontManagerClient", "bin", "Forms", config, "net48"), Dir);
            Directory.CreateDirectory(Path.Combine(Dir, "home"));
            // -displayfd 1 lets Xvfb pick a free display number and write it to its stdout, so
            // parallel runs don't clash; -nolisten tcp keeps the server local to this machine.
            var psi = new ProcessStartInfo("Xvfb", "-displayfd 1 -screen 0 1024x768x24 -nolisten tcp") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            xvfb = Process.Start(psi);
            // The first line arrives only once Xvfb is ready to accept clients, so this read also
            // waits for start-up: "7" gives display ":7".
            display = ":" + xvfb.StandardOutput.ReadLine().Trim();
        }

        public string LogText
        {
            get
            {
                string dir = Path.Combine(Dir, "logs");
                if (!Directory.Exists(dir)) return string.Empty;
                var text = new System.Text.StringBuilder();
                foreach (string f in Directory.GetFiles(dir))
                    using (var s = new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                        text.Append(new StreamReader(s).ReadToEnd());
                return text.ToString();
            }
        }

        public Process Start(string lang, params string[] args)
        {
            // Arguments are joined with spaces and no quoting, so each must contain no spaces or
            // quotes.
            var psi = new ProcessStartInfo("mono", "FontManagerClient.exe " + string.Join(" ", args)) { UseShellExecute = false, WorkingDirectory = Dir, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["DISPLAY"] = display;
            // HOME points inside Dir, so the client's per-user files stay in this copy and go away
            // with Dispose.
            psi.EnvironmentVariables["HOME"] = Path.Combine(Dir, "home");
            psi.EnvironmentVariables["LANG"] = lang;
            // LC_ALL overrides LANG, so both are set for the client to take its culture from lang.
            psi.EnvironmentVariables["LC_ALL"] = lang;
            var p = Process.Start(psi);
            // Redirected output must be drained, or a full pipe would block the client; the lines
            // are thrown away.
            p.OutputDataReceived += (s, e) => { };
            p.ErrorDataReceived += (s, e) => { };
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
            started.Add(p);
            return p;
        }

        public void Stop(Process p)
        {
            // InvalidOperationException means the process is already gone; a client that ignores
            // Kill gets 10 s.
            try { if (!p.HasExited) { p.Kill(); p.WaitForExit(10000); } } catch (InvalidOperationException) { }
        }

        // Polls until the condition holds; false after the timeout.
        public static bool WaitFor(Func<bool> condition, int seconds = 60)
        {
            var sw = Stopwatch.StartNew();
            while (sw.Elapsed.TotalSeconds < seconds)
            {
                if (condition()) return true;
                Thread.Sleep(250);
            }
            // One last check, so a condition that came true during the final sleep still counts.
            return condition();
        }

        public sealed class Window
        {
            public IntPtr Id;
            public string Name;
            public int Width, Height;
            public bool Viewable;
            public List<Window> Children = new List<Window>();

            public IEnumerable<Window> Descendants()
            {
                foreach (var c in Children)
                {
                    yield return c;
                    foreach (var d in c.Descendants()) yield return d;
                }
            }
        }

        // Windows may go away while they are read; Xlib's default handler would end the test process.
        delegate int XErrorHandler(IntPtr d, IntPtr ev);
        /// <summary>
        /// Kept in a static field so the delegate is not collected while Xlib holds a pointer to
        /// it.
        /// </summary>
        static readonly XErrorHandler ignoreErrors = (d, ev) => 0;

        // The top-level windows (children of the root), each with its subwindows.
        public List<Window> TopLevelWindows()
        {
            XSetErrorHandler(ignoreErrors);
            IntPtr d = XOpenDisplay(display);
            if (d == IntPtr.Zero) throw new InvalidOperationException("no X display " + display);
            try { return Read(d, XDefaultRootWindow(d), 0).Children; }
            finally { XCloseDisplay(d); }
        }

        // Asks the window to close, as a window manager's close button does.
        public void Close(Window w)
        {
            XSetErrorHandler(ignoreErrors);
            IntPtr d = XOpenDisplay(display);
            // 192 bytes is the size of the XEvent union on 64-bit Linux; the offsets below assume
            // that layout.
            IntPtr ev = Marshal.AllocHGlobal(192);
            try
            {
                for (int i = 0; i < 192; i++) Marshal.WriteByte(ev, i, 0);
                Marshal.WriteInt32(ev, 0, 33); // ClientMessage
                Marshal.WriteIntPtr(ev, 32, w.Id);
                Marshal.WriteIntPtr(ev, 40, XInternAtom(d, "WM_PROTOCOLS", false));
                // Format 32: data.l[0] carries the atom.
                Marshal.WriteInt32(ev, 48, 32);
                Marshal.WriteIntPtr(ev, 56, XInternAtom(d, "WM_DELETE_WINDOW", false));
                // With an event mask of zero, the event goes to the client that created the
                // window.
                XSendEvent(d, w.Id, false, IntPtr.Zero, ev);
                XFlush(d);
            }
            finally { Marshal.FreeHGlobal(ev); XCloseDisplay(d); }
        }

        static Window Read(IntPtr d, IntPtr id, int depth)
        {
            var w = new Window { Id = id };
            // 256 bytes covers XWindowAttributes on 64-bit Linux; width and height sit at 8 and
            // 12, map_state at 92.
            IntPtr attrs = Marshal.AllocHGlobal(256);
            try
            {
                // Zero means the window could not be read, often because it has gone; size then
                // stays 0 and Viewable false.
                if (XGetWindowAttributes(d, id, attrs) != 0)
                {
                    w.Width = Marshal.ReadInt32(attrs, 8);
                    w.Height = Marshal.ReadInt32(attrs, 12);
                    w.Viewable = Marshal.ReadInt32(attrs, 92) == 2; // map_state IsViewable
                }
            }
            finally { Marshal.FreeHGlobal(attrs); }
            IntPtr name;
            // An unnamed window leaves name null; a fetched name must be freed with XFree.
            if (XFetchName(d, id, out name) != 0 && name != IntPtr.Zero) { w.Name = Marshal.PtrToStringAnsi(name); XFree(name); }
            IntPtr root, parent, children;
            uint n;
            // The depth cap bounds the recursion.
            if (depth < 40 && XQueryTree(d, id, out root, out parent, out children, out n) != 0 && children != IntPtr.Zero)
            {
                for (int i = 0; i < n; i++) w.Children.Add(Read(d, Marshal.ReadIntPtr(children, i * IntPtr.Size), depth + 1));
                XFree(children);
            }
            return w;
        }

        public void Dispose()
        {
            // Client processes are stopped before their X server; failures to delete the folder
            // are ignored.
            foreach (var p in started) Stop(p);
            try { if (!xvfb.HasExited) { xvfb.Kill(); xvfb.WaitForExit(10000); } } catch (InvalidOperationException) { }
            try { Directory.Delete(Dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        static void CopyDir(string src, string dst)
        {
            Directory.CreateDirectory(dst);
            foreach (string f in Directory.GetFiles(src)) File.Copy(f, Path.Combine(dst, Path.GetFileName(f)));
            foreach (string s in Directory.GetDirectories(src)) CopyDir(s, Path.Combine(dst, Path.GetFileName(s)));
        }

        [DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(string name);
        [DllImport("libX11.so.6")] static extern int XCloseDisplay(IntPtr d);
        [DllImport("libX11.so.6")] static extern IntPtr XDefaultRootWindow(IntPtr d);
        [DllImport("libX11.so.6")] static extern int XQueryTree(IntPtr d, IntPtr w, out IntPtr root, out IntPtr parent, out IntPtr children, out uint n);
        [DllImport("libX11.so.6")] static extern int XGetWindowAttributes(IntPtr d, IntPtr w, IntPtr attrs);
        [DllImport("libX11.so.6")] static extern int XFetchName(IntPtr d, IntPtr w, out IntPtr name);
        [DllImport("libX11.so.6")] static extern int XFree(IntPtr p);
        [DllImport("libX11.so.6")] static extern IntPtr XInternAtom(IntPtr d, string name, bool onlyIfExists);
        [DllImport("libX11.so.6")] static extern int XSendEvent(IntPtr d, IntPtr w, bool propagate, IntPtr mask, IntPtr ev);
        [DllImport("libX11.so.6")] static extern int XFlush(IntPtr d);
        [DllImport("libX11.so.6")] static extern IntPtr XSetErrorHandler(XErrorHandler handler);
    }
}
