// Stand-in for Android.OS.StrictMode (Mono.Android): a VM policy can be set; nothing checks it.
namespace Android.OS
{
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
    }
}
