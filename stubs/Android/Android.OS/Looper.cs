// Stand-in for Android.OS.Looper, Handler and StrictMode (Mono.Android): the main looper is the device's main thread.
using System;
using StandIn;

namespace Android.OS
{
    public sealed partial class Looper : Java.Lang.Object
    {
        static readonly Looper main = new Looper();

        Looper()
        {
        }

        public static Looper MainLooper => main;

        /// <summary>The main looper on the main thread; null on other threads (they have no looper).</summary>
        public static Looper MyLooper() => Phone.Current != null && Phone.Current.Loop.IsMainThread ? main : null;

        public bool IsCurrentThread => Phone.Current != null && Phone.Current.Loop.IsMainThread;
    }

    public partial class Handler : Java.Lang.Object
    {
        public Handler()
        {
        }

        public Handler(Looper looper)
        {
        }

        public bool Post(Action action)
        {
            Phone.Require().Loop.Enqueue(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Phone.Require().Loop.EnqueueDelayed(action, delayMillis);
            return true;
        }
    }

    public sealed partial class StrictMode : Java.Lang.Object
    {
        public static void SetVmPolicy(VmPolicy policy)
        {
        }

        public static void SetThreadPolicy(ThreadPolicy policy)
        {
        }

        public sealed partial class VmPolicy : Java.Lang.Object
        {
            public sealed partial class Builder : Java.Lang.Object
            {
                public VmPolicy Build() => new VmPolicy();
            }
        }

        public sealed partial class ThreadPolicy : Java.Lang.Object
        {
            public sealed partial class Builder : Java.Lang.Object
            {
                public Builder PermitAll() => this;
                public ThreadPolicy Build() => new ThreadPolicy();
            }
        }
    }
}
