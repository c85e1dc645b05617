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
                public ThreadPolicy Build() => new ThreadPolicy();
            }
        }
    }
}
