// Stand-in for Android.Preferences.PreferenceManager (Mono.Android): the same default preferences file as AndroidX's.
namespace Android.Preferences
{
    public partial class PreferenceManager : Java.Lang.Object
    {
        public static Android.Content.ISharedPreferences GetDefaultSharedPreferences(Android.Content.Context context) => AndroidX.Preference.PreferenceManager.GetDefaultSharedPreferences(context);

        public static void SetDefaultValues(Android.Content.Context context, int resId, bool readAgain) => AndroidX.Preference.PreferenceManager.SetDefaultValues(context, resId, readAgain);
    }
}
