using System;
using System.Collections.Concurrent;
using System.Threading;

namespace FontManager.Tests
{
    // One STA thread for every Windows Forms run in this test process (the updater's forms, the client sessions' main
    // forms): Mono's WindowsFormsSynchronizationContext posts to the thread that first used it, so a BackgroundWorker's
    // events started from a later UI thread never run.
    static class UiThread
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static UiThread()
        {
            var thread = new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action action)
        {
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null) throw error;
        }

        // Starts a message loop (Application.Run) on the thread without waiting for its end; the returned event is set
        // when it has ended (Application.ExitThread). A loop's error ends it and is written to the test output's
        // error stream.
        public static ManualResetEvent Start(Action loop)
        {
            var done = new ManualResetEvent(false);
            work.Add(() =>
            {
                try { loop(); }
                catch (Exception ex) { Console.Error.WriteLine("UI loop: " + ex); }
                finally { done.Set(); }
            });
            return done;
        }
    }
}
