// Stand-in for Android.App.Application, ActivityAttribute and Result (Mono.Android).
using System;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using StandIn;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    public partial class Application : ContextWrapper
    {
        public Application()
        {
        }

        /// <summary>
        /// Context gives this bare Application before any device boots; on Android,
        /// Application.Context is the running app's context.
        /// </summary>
        static readonly Application unbooted = new Application();

        /// <summary>The application context of the booted device (a bare one before the first boot).</summary>
        public static Context Context => Phone.Current?.Application ?? unbooted;

        /// <summary>The main thread's synchronization context.</summary>
        public static SynchronizationContext SynchronizationContext => Phone.Require().Loop;

        public override Context ApplicationContext => this;

        public virtual void OnCreate()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public bool NoHistory { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }
}
