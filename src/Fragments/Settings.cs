/*
 * Shows the app settings screen from a preference resource and puts the app version and build in
 * the summary of the Version preference. It listens for preference changes only while resumed and
 * copies the barcode device choice into Library.Settings. Tapping the printer preference searches
 * for printers and fills its choices with the addresses found. The other button keys open
 * sub-screens through the hosting Root activity.
 */
using Android.OS;
using Android.Content;
using AndroidX.Preference;
using System.Collections.ObjectModel;
using Plugin.BxlMpXamarinSDK;
using static Warehouse.Library.Settings;
using System.Linq;
using Plugin.BxlMpXamarinSDK.Abstractions;
using Warehouse.Library;
using Xamarin.Essentials;
using Warehouse.Fragments.Preferences;
using AndroidX.Fragment.App;

namespace Warehouse.Fragments
{
    public class Settings : PreferenceFragmentCompat, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        #region #Variables
        /// <summary>
        /// This holds the result of the last printer search made from the printer preference.
        /// </summary>
        private ObservableCollection<Plugin.BxlMpXamarinSDK.Abstractions.MposConnectionInformation> deviceList;
        #endregion

        #region "System"
        public override void OnCreatePreferences(Bundle savedInstanceState, string rootKey)
        {
            AddPreferencesFromResource(Resource.Layout.preferences);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnStart()
        {
            base.OnStart();
            string CurrentVersion = VersionTracking.CurrentVersion;
            string CurrentBuild = VersionTracking.CurrentBuild;
            // For example, version 1.2 with build 34 gives "1.2 (34)".
            string version = string.Format("{0} ({1})", CurrentVersion, CurrentBuild);
            this.FindPreference("Version").Summary = version;

        }

        public override void OnPause()
        {
            base.OnPause();
            // The listener is removed here and added again in OnResume, so changes only reach this
            // fragment while it is in the foreground.
            this.PreferenceManager.SharedPreferences.UnregisterOnSharedPreferenceChangeListener(this);
        }

        public override void OnResume()
        {
            base.OnResume();
            this.PreferenceManager.SharedPreferences.RegisterOnSharedPreferenceChangeListener(this);
        }

        #endregion

        #region "Events"

        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            if (key == "BarCodeDevice")
            {
                ListPreference Scanner = (ListPreference)FindPreference("BarCodeDevice");
                // The chosen value is stored in the app settings and also shown as the
                // preference's summary.
                Library.Settings.BarCodeDevice = Scanner.Value;
                Scanner.Summary = Scanner.Value;
            }

        }

        public override bool OnPreferenceTreeClick(AndroidX.Preference.Preference preference)
        {
            Root Rt = (Root)this.Activity;
            switch (preference.Key)
            {
                case "PrinterName":
                    var mPosLookup = Plugin.BxlMpXamarinSDK.MPosLookupUtil.Current;
                    MPosInterfaceType searchInterface = (MPosInterfaceType)PrinterInterfaceType;
                    // .Result blocks the calling thread until the search ends. This search passes
                    // 5 as its second argument, where the packing screen passes 1.
                    int status = mPosLookup.refreshDeivcesList((int)searchInterface, 5).Result;
                    if (status == (int)MPosResult.Success)
                    {
                        
                        deviceList = mPosLookup.getDeviceList((int)searchInterface);
                        if (deviceList.Count > 0)
                        {
                            ListPreference lstPreference = (ListPreference)FindPreference("PrinterName");
                            // Entries and entry values are both device addresses, so the stored
                            // preference value is exactly the address the user sees.
                            string[] list = deviceList.Cast<MposConnectionInformation>().Select(i => i.Address).ToArray();
                            string[] values = deviceList.Cast<MposConnectionInformation>().Select(i => i.Address).ToArray();
                            lstPreference.SetEntries(list);
                            lstPreference.SetEntryValues(values);
                        }
                    }
                    else
                    {
                        ListPreference lstPreference = (ListPreference)FindPreference("PrinterName");

                        // When the search fails, the choices are cleared so no printer from an
                        // earlier search stays selectable.
                        lstPreference.SetEntries(new string[] {});
                        lstPreference.SetEntryValues(new string[] { });
                        Helper.ErrorMessage("Αναζήτηση εκτυπωτή", "Δεν βρέθηκε εκτυπωτής !");
                    }
                    break;

                case "button_document_setting_key_peripherals":
                    // The drawer indicator is switched off before each sub-screen is loaded.
                    Rt.mDrawerToggle.DrawerIndicatorEnabled = false;
                    Rt.LoadFragment(new Preferences.Peripherals(), Resource.Id.menu_settings, "Settings", FragmentDirection.Enter, false);
                    break;

                case "button_document_setting_key_tts":
                    Rt.mDrawerToggle.DrawerIndicatorEnabled = false;
                    Rt.LoadFragment(new Preferences.tts(), Resource.Id.menu_settings, "Settings", FragmentDirection.Enter, false);
                    break;

                case "button_document_setting_key_fields":
                    Rt.mDrawerToggle.DrawerIndicatorEnabled = false;
                    Rt.LoadFragment(new Preferences.Fields(), Resource.Id.menu_settings, "Settings", FragmentDirection.Enter, false);
                    break;

                case "button_document_setting_key_general":
                    Rt.mDrawerToggle.DrawerIndicatorEnabled = false;
                    Rt.LoadFragment(new Preferences.General(), Resource.Id.menu_settings, "Settings", FragmentDirection.Enter, false);
                    break;

                case "button_document_setting_key_dbtools":
                    Rt.mDrawerToggle.DrawerIndicatorEnabled = false;
                    Rt.LoadFragment(new Preferences.dbTools(), Resource.Id.menu_settings, "Settings", FragmentDirection.Enter, false);
                    break;


                default:
                    // Keys not listed here return true at once, while the handled keys go on to
                    // the base handler after their action.
                    return true;
            }
            return base.OnPreferenceTreeClick(preference);
        }
        #endregion
    }
}
