// Stand-in for the Android main thread: a queue drained on the device's main thread, its SynchronizationContext and Xamarin.Forms' platform services over it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Xamarin.Forms.Internals;

namespace Emulator
{
    static class MainLoop
    {
        static readonly Queue<Action> Queue = new Queue<Action>();
        static int _httpInFlight;

        public static void Post(Action action)
        {
            lock (Queue)
            {
                Queue.Enqueue(action);
                Monitor.PulseAll(Queue);
            }
        }

        static bool RunOne(int timeoutMs)
        {
            Action action;
            lock (Queue)
            {
                if (Queue.Count == 0)
                    Monitor.Wait(Queue, timeoutMs);
                if (Queue.Count == 0)
                    return false;
                action = Queue.Dequeue();
            }
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Screen.Crash(ex);
            }
            Screen.CheckFinished();
            return true;
        }

        public static void Pump(int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
                RunOne((int)Math.Max(1, milliseconds - watch.ElapsedMilliseconds));
        }

        public static void Settle()
        {
            var watch = Stopwatch.StartNew();
            var process = Process.GetCurrentProcess();
            var quietSince = 0L;
            var last = (Wall: 0L, Cpu: process.TotalProcessorTime);
            while (watch.ElapsedMilliseconds < 15000)
            {
                var ran = RunOne(20);
                process.Refresh();
                var now = (Wall: watch.ElapsedMilliseconds, Cpu: process.TotalProcessorTime);
                var computing = (now.Cpu - last.Cpu).TotalMilliseconds > (now.Wall - last.Wall) / 4.0;
                last = now;
                if (ran || computing || Volatile.Read(ref _httpInFlight) > 0 || ThreadPool.PendingWorkItemCount > 0)
                    quietSince = watch.ElapsedMilliseconds;
                else if (watch.ElapsedMilliseconds - quietSince >= 200)
                    return;
            }
        }

        public static void WatchHttp()
        {
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                            Interlocked.Increment(ref _httpInFlight);
                        else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                            Interlocked.Decrement(ref _httpInFlight);
                    }), name => true);
            }));
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> _onNext;

            public Observer(Action<T> onNext)
            {
                _onNext = onNext;
            }

            public void OnNext(T value) => _onNext(value);

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }

    sealed class MainLoopContext : SynchronizationContext
    {
        /// <summary>
        /// The base SynchronizationContext posts to the thread pool; this one queues the callback
        /// for the emulated main thread instead.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state) => MainLoop.Post(() => d(state));

        /// <summary>
        /// The base SynchronizationContext runs the callback at once on the calling thread. This
        /// one does so only when already on this context; otherwise it queues the callback to the
        /// main loop and blocks until it has run.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Current == this)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                MainLoop.Post(() =>
                {
                    d(state);
                    done.Set();
                });
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;
    }

    sealed class PlatformServices : IPlatformServices
    {
        static readonly HashSet<Timer> Timers = new HashSet<Timer>();

        public string RuntimePlatform => Xamarin.Forms.Device.Android;

        public void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => MainLoop.Post(() =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                    return;
                }
                timer.Dispose();
                lock (Timers)
                    Timers.Remove(timer);
            }));
            lock (Timers)
                Timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Xamarin.Forms on Android opens the URI with an Android view intent; here it is only
        /// printed as an OPEN line.
        /// </summary>
        public void OpenUriAction(Uri uri) => Screen.Print("OPEN " + uri.AbsoluteUri);
    }
}
