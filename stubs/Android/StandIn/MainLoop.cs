// Stand-in for Android's main looper thread: one thread, a queue of actions, and a SynchronizationContext posting to it.
using System;
using System.Collections.Generic;
using System.Threading;

namespace StandIn
{
    internal sealed class MainLoop : SynchronizationContext
    {
        readonly object gate = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly Thread thread;
        readonly Action<Exception> onError;
        bool running = true;
        bool busy;

        public MainLoop(Action<Exception> onError)
        {
            this.onError = onError;
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;

        /// <summary>True when nothing is queued or running.</summary>
        public bool IsIdle
        {
            get
            {
                lock (gate)
                    return queue.Count == 0 && !busy;
            }
        }

        public void Enqueue(Action action)
        {
            lock (gate)
            {
                if (!running)
                    return;
                queue.Enqueue(action);
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs the action on the main thread and waits for it; exceptions are reported, not thrown.</summary>
        public bool Invoke(Action action, int timeoutMs = 30000)
        {
            if (IsMainThread)
            {
                Guarded(action);
                return true;
            }
            using (var done = new ManualResetEventSlim())
            {
                Enqueue(() =>
                {
                    try
                    {
                        Guarded(action);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                return done.Wait(timeoutMs);
            }
        }

        /// <summary>Runs the function on the main thread and returns its value (default on timeout or error).</summary>
        public T Call<T>(Func<T> func, int timeoutMs = 30000)
        {
            T result = default(T);
            Invoke(() => result = func(), timeoutMs);
            return result;
        }

        /// <summary>
        /// Send is not overridden, so the base SynchronizationContext runs its callback at once on
        /// the calling thread, not on the main thread.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) => Enqueue(() => d(state));

        public void Stop()
        {
            lock (gate)
            {
                running = false;
                queue.Clear();
                Monitor.PulseAll(gate);
            }
            if (!IsMainThread)
                thread.Join(2000);
        }

        void Guarded(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                // The exception is reported and the loop goes on with the next action, whereas on
                // Android an uncaught exception on the main thread ends the app's process.
                onError(e);
            }
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            while (true)
            {
                Action next;
                lock (gate)
                {
                    while (running && queue.Count == 0)
                        Monitor.Wait(gate);
                    if (!running)
                        return;
                    next = queue.Dequeue();
                    busy = true;
                }
                Guarded(next);
                lock (gate)
                    busy = false;
            }
        }
    }
}
