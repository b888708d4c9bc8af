// Stands in for Mono.Android (Android.OS), which no registry here serves.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Environment
    {
        public static string DirectoryDownloads
        {
            get { return "Download"; }
        }
    }

    public static class Process
    {
        /// <summary>Every pid the app asked to kill, in order.</summary>
        public static readonly List<int> KillRequests = new List<int>();

        /// <summary>What a kill does; by default the process ends. A test may replace it to keep running.</summary>
        public static Action<int> Kill = pid => System.Environment.Exit(0);

        public static int MyPid()
        {
            return System.Environment.ProcessId;
        }

        public static void KillProcess(int pid)
        {
            KillRequests.Add(pid);
            Kill(pid);
        }
    }

    /// <summary>
    /// The app's main (UI) thread: runs queued work one item at a time, with a synchronization
    /// context so that awaits in app code come back to it, as on Android.
    /// </summary>
    internal sealed class MainLooper : SynchronizationContext
    {
        private static readonly BlockingCollection<Action> m_queue = new BlockingCollection<Action>();
        private static readonly Thread m_thread = StartThread();

        private static Thread StartThread()
        {
            Thread thread = new Thread(() =>
            {
                SetSynchronizationContext(new MainLooper());
                foreach (Action action in m_queue.GetConsumingEnumerable())
                {
                    // An exception here ends the app, as an uncaught one on Android's main thread does.
                    action();
                }
            });
            thread.IsBackground = true;
            thread.Name = "main";
            thread.Start();
            return thread;
        }

        internal static bool IsMainThread
        {
            get { return Thread.CurrentThread == m_thread; }
        }

        internal static void Enqueue(Action action)
        {
            m_queue.Add(action);
        }

        internal static void Invoke(Action action)
        {
            if (IsMainThread)
            {
                action();
                return;
            }
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                Enqueue(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            error?.Throw();
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Enqueue(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            Invoke(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
