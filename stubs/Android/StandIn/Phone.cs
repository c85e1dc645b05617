// Stand-in for the Android device: the driver that boots the app, runs the main looper, keeps the activity
// stack, dialogs and receivers, and collects the event lines (toasts, tones, errors) the app causes.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using StackTrace = System.Diagnostics.StackTrace;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;

namespace StandIn
{
    public partial class Phone : IDisposable
    {
        static Phone current;
        static readonly object registryGate = new object();
        static readonly Dictionary<string, Func<string, string>> commands = new Dictionary<string, Func<string, string>>(StringComparer.OrdinalIgnoreCase);
        static readonly List<Func<bool>> idleChecks = new List<Func<bool>>();
        static readonly Dictionary<string, Func<Intent, (Result resultCode, Intent data)>> externalActions = new Dictionary<string, Func<Intent, (Result, Intent)>>();

        /// <summary>Raised by Boot before it starts, so peripherals clear their static state.</summary>
        public static event Action Resetting;

        readonly object eventGate = new object();
        readonly List<string> events = new List<string>();
        readonly object runGate = new object();
        long commandStart;
        long timerBaseline;
        int busyBaseline;
        readonly Stopwatch clock = Stopwatch.StartNew();

        internal readonly Assembly App;
        internal readonly Res Res;
        internal readonly MainLoop Loop;
        internal readonly Application Application;
        internal readonly List<Activity> Activities = new List<Activity>();
        internal readonly List<Dialog> Dialogs = new List<Dialog>();
        internal readonly List<(BroadcastReceiver Receiver, IntentFilter Filter, Context Context)> Receivers = new List<(BroadcastReceiver, IntentFilter, Context)>();
        internal readonly Manifest Manifest;

        public static Phone Current => current;

        public string DeviceFolder { get; }

        /// <summary>When set, event lines are also written here as they happen.</summary>
        public TextWriter Echo { get; set; }

        /// <summary>The top activity (null once the last one has finished).</summary>
        public Activity CurrentActivity
        {
            get
            {
                lock (Activities)
                    return Activities.Count == 0 ? null : Activities[Activities.Count - 1];
            }
        }

        Phone(string deviceFolder, Assembly app)
        {
            DeviceFolder = Path.GetFullPath(deviceFolder);
            Directory.CreateDirectory(DeviceFolder);
            Directory.CreateDirectory(Path.Combine(DeviceFolder, "files"));
            Directory.CreateDirectory(Path.Combine(DeviceFolder, "DCIM"));
            Directory.CreateDirectory(Path.Combine(DeviceFolder, "shared_prefs"));
            App = app;
            Res = new Res(app);
            Manifest = new Manifest(Res.ManifestPath);
            Loop = new MainLoop(ReportError);
            Application = new Application();
        }

        /// <summary>Fresh device state in deviceFolder; launches the app's MainLauncher activity and waits until idle.
        /// With echo, event lines and the first screen are printed there as they come.</summary>
        public static Phone Boot(string deviceFolder, Assembly app, TextWriter echo = null)
        {
            current?.Dispose();
            Resetting?.Invoke();
            var phone = new Phone(deviceFolder, app);
            current = phone;
            PreferencesFile.ResetAll(Path.Combine(phone.DeviceFolder, "shared_prefs"));
            phone.MarkCommandStart();
            var launcher = app.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t)
                && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            if (launcher == null)
                throw new InvalidOperationException($"No [Activity(MainLauncher = true)] activity in {app.GetName().Name}.");
            phone.Echo = echo;
            phone.Post(() =>
            {
                var intent = new Intent(phone.Application, launcher);
                intent.SetAction(Intent.ActionMain);
                phone.Application.StartActivity(intent);
            });
            if (echo != null)
            {
                // The first screen, as it shows while the app's own start-up work goes on.
                while (!phone.Loop.IsIdle)
                    Thread.Sleep(10);
                echo.WriteLine(phone.Screen());
            }
            phone.WaitIdle();
            if (echo != null)
            {
                // Printed already: from here on Run returns the events.
                phone.Echo = null;
                phone.TakeEvents();
            }
            return phone;
        }

        /// <summary>An event line, e.g. "[tone] CdmaHighL": kept for Run's return value (and echoed when Echo is set).</summary>
        public void Log(string line)
        {
            lock (eventGate)
                events.Add(line);
            Echo?.WriteLine(line);
        }

        /// <summary>The event lines logged since the last call.</summary>
        public string TakeEvents()
        {
            lock (eventGate)
            {
                if (events.Count == 0)
                    return "";
                string text = string.Join("\n", events) + "\n";
                events.Clear();
                return text;
            }
        }

        /// <summary>Runs the action on the main (looper) thread.</summary>
        public void Post(Action action) => Loop.Enqueue(action);

        public static void RegisterCommand(string name, Func<string, string> handler)
        {
            lock (registryGate)
                commands[name] = handler;
        }

        public static void RegisterIdleCheck(Func<bool> isIdle)
        {
            lock (registryGate)
                idleChecks.Add(isIdle);
        }

        public static void RegisterExternalAction(string intentAction, Func<Intent, (Result resultCode, Intent data)> handler)
        {
            lock (registryGate)
                externalActions[intentAction] = handler;
        }

        internal static Func<Intent, (Result, Intent)> ExternalAction(string action)
        {
            lock (registryGate)
                return action != null && externalActions.TryGetValue(action, out var handler) ? handler : null;
        }

        internal void MarkCommandStart()
        {
            commandStart = clock.ElapsedMilliseconds;
            timerBaseline = Timer.ActiveCount;
            busyBaseline = BusyPoolThreads();
        }

        /// <summary>Waits until the main looper is empty, no pool work runs, short timers have fired and every
        /// registered idle check says idle, for quietMs in a row.</summary>
        public void WaitIdle(int quietMs = 300, int timeoutMs = 15000)
        {
            var watch = Stopwatch.StartNew();
            long quietFrom = -1;
            while (watch.ElapsedMilliseconds < timeoutMs)
            {
                if (IsIdleNow())
                {
                    if (quietFrom < 0)
                        quietFrom = watch.ElapsedMilliseconds;
                    else if (watch.ElapsedMilliseconds - quietFrom >= quietMs)
                        return;
                }
                else
                    quietFrom = -1;
                Thread.Sleep(10);
            }
        }

        static int BusyPoolThreads()
        {
            ThreadPool.GetAvailableThreads(out int available, out _);
            ThreadPool.GetMaxThreads(out int max, out _);
            return max - available - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
        }

        bool IsIdleNow()
        {
            if (!Loop.IsIdle)
                return false;
            if (ThreadPool.PendingWorkItemCount > 0)
                return false;
            // Pool threads already busy when the command started (a test runner's own) are not the app's work;
            // once one of them is done, the count it left behind is the new baseline.
            int busy = BusyPoolThreads();
            if (busy < busyBaseline)
                busyBaseline = busy;
            if (busy > busyBaseline)
                return false;
            // Timers started by the command (Task.Delay and the like) count as work for a few seconds; longer-lived
            // ones (connection-pool pruning) are not waited for.
            if (Timer.ActiveCount > timerBaseline && clock.ElapsedMilliseconds - commandStart < 4000)
                return false;
            Func<bool>[] checks;
            lock (registryGate)
                checks = idleChecks.ToArray();
            foreach (var check in checks)
            {
                try
                {
                    if (!check())
                        return false;
                }
                catch (Exception)
                {
                }
            }
            return true;
        }

        /// <summary>Prints an exception thrown by app code as "[error] Type: message (at first app frame)".</summary>
        internal void ReportError(Exception e)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null)
                e = e.InnerException;
            Log($"[error] {e.GetType().Name}: {e.Message}{AppFrame(e)}");
        }

        string AppFrame(Exception e)
        {
            var frames = new StackTrace(e, true).GetFrames();
            if (frames == null)
                return "";
            foreach (var frame in frames)
            {
                var method = frame.GetMethod();
                var type = method?.DeclaringType;
                if (type == null || type.Assembly != App)
                    continue;
                string name = type.FullName.Replace('+', '.');
                string member = method.Name;
                // Async and lambda bodies live in compiler-made types: name the method they came from.
                var m = System.Text.RegularExpressions.Regex.Match(name, @"^(.*)\.<([^>]+)>[^.]*$");
                if (m.Success)
                {
                    name = m.Groups[1].Value;
                    member = m.Groups[2].Value;
                }
                else
                {
                    var lambda = System.Text.RegularExpressions.Regex.Match(member, @"^<([^>]+)>");
                    if (lambda.Success)
                        member = lambda.Groups[1].Value;
                    name = System.Text.RegularExpressions.Regex.Replace(name, @"\.<>c(__DisplayClass[0-9_]+)?$", "");
                }
                string where = frame.GetFileLineNumber() > 0 ? $" line {frame.GetFileLineNumber()}" : "";
                return $" (at {name}.{member}{where})";
            }
            return "";
        }

        /// <summary>Stops the looper and finishes the activities.</summary>
        public void Dispose()
        {
            if (current != this)
                return;
            Loop.Invoke(() =>
            {
                List<Activity> list;
                lock (Activities)
                    list = Activities.AsEnumerable().Reverse().ToList();
                foreach (var activity in list)
                {
                    try
                    {
                        activity.PerformDestroy();
                    }
                    catch (Exception e)
                    {
                        ReportError(e);
                    }
                }
                lock (Activities)
                    Activities.Clear();
                lock (Dialogs)
                    Dialogs.Clear();
            }, 5000);
            Loop.Stop();
            current = null;
        }

        internal static Phone Require()
        {
            return current ?? throw new InvalidOperationException("No device: call StandIn.Phone.Boot first.");
        }
    }

    /// <summary>What the stand-in reads of AndroidManifest.xml.</summary>
    internal sealed class Manifest
    {
        public readonly string Package;
        public readonly string VersionName;
        public readonly int VersionCode;

        public Manifest(string path)
        {
            var root = System.Xml.Linq.XDocument.Load(path).Root;
            Package = (string)root.Attribute("package");
            VersionName = Res.Attr(root, "versionName");
            int.TryParse(Res.Attr(root, "versionCode"), out VersionCode);
        }
    }
}
