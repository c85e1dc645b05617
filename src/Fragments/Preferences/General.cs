using System;
using System.Collections.ObjectModel;
using System.Linq;

using Android.OS;
using Android.Bluetooth;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.Preference;

using Warehouse.Library;

namespace Warehouse.Fragments.Preferences
{
    /// <summary>
    /// Preferences.
    /// </summary>
    public class General : PreferenceFragmentCompat, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        #region Overrided Methods

        /// <summary>
        /// Called when the fragment is starting
        /// </summary>
        /// <param name="savedInstanceState">Saved instance state.</param>
        public override void
        OnCreate(Bundle savedInstanceState)
        {
            // The false argument makes defaults apply only on the first run, so values already
            // chosen by the user are never overwritten.
            base.OnCreate(savedInstanceState);

            try
            {
                // Set from XML or Default Values
                PreferenceManager.SetDefaultValues(Activity, Resource.Xml.pref_general, false);
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Called when preferences are created through the activity
        /// </summary>
        /// <returns>The view created.</returns>
        /// <param name="inflater">Inflater.</param>
        /// <param name="container">Container.</param>
        /// <param name="savedInstanceState">Saved instance state.</param>
        public override View
        OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        /// <summary>
        /// Start this fragment
        /// </summary>
        public override void
        OnStart()
        {
            base.OnStart();

            // Summaries are refreshed on every start because Library.Settings may have changed
            // while this screen was hidden.
            SetFontSize();
            SetBarcode();
            SetShipment();
            SetUnit();
        }

        /// <summary>
        /// Unregister the preference change listener
        /// </summary>
        public override void
        OnPause()
        {
            base.OnPause();

            // Unregistering on pause pairs with registering in OnResume, so a hidden fragment
            // never receives change callbacks.
            try
            {
                // Unregister the preference change listener
                PreferenceManager.SharedPreferences.UnregisterOnSharedPreferenceChangeListener(this);
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Registers the preference change listener
        /// This fragment implements ISharedPreferencesOnSharedPreferenceChangeListener
        /// </summary>
        public override void
        OnResume()
        {
            // Registering here rather than in OnCreate keeps exactly one registration per visible
            // period.
            base.OnResume();

            try
            {
                // Register the preference change listener
                PreferenceManager.SharedPreferences.RegisterOnSharedPreferenceChangeListener(this);
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Sets the preferences from a preference file
        /// </summary>
        /// <param name="savedInstanceState">Saved instance state.</param>
        /// <param name="rootKey">Root preference.</param>
        public override void
        OnCreatePreferences(Bundle savedInstanceState, string rootKey)
        {
            try
            {
                AddPreferencesFromResource(Resource.Xml.pref_general);
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// The preference values has changed
        /// React to the change, show summaries
        /// </summary>
        /// <param name="sharedPreferences">Shared preferences.</param>
        /// <param name="key">Preference root Key.</param>
        public void
        OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            // Only keys listed here are copied into Library.Settings; any other key changes
            // storage but not the in-memory settings.
            switch (key)
            {
                // The stored list value is a numeric string; Convert throws on a non-numeric
                // entry, and this handler does not catch it.
                case "fontsize":
                    // Get the ListPreference object.
                    Library.Settings.fontsize = Convert.ToSingle(
                        ((ListPreference)FindPreference("fontsize"))
                    .Value);
                    SetFontSize();
                    break;
                case "barcode":
                    // The value is cast to BarcodeFormat in SetBarcode, so entries must stay
                    // within 0 to 4 to get a summary.
                    Library.Settings.barcode = Convert.ToInt16(
                        ((ListPreference)FindPreference("barcode"))
                    .Value);
                    SetBarcode();
                    break;
                case "shipment":
                    // Values 0 and 1 map to Shipment.Customer and Shipment.Shelf.
                    Library.Settings.shipment = Convert.ToInt16(
                        ((ListPreference)FindPreference("shipment"))
                    .Value);
                    SetShipment();
                    break;
                case "DimensionIn":
                    // Values 1 to 3 map to DimensionIn meters, centimeters and millimeters.
                    Library.Settings.UnitType = Convert.ToInt16(
                        ((ListPreference)FindPreference("DimensionIn"))
                    .Value);
                    SetUnit();
                    break;
            }
        }

        /// <summary>
        /// On preference tree click
        /// </summary>
        /// <returns><c>true</c> if desired event was handled <c>false</c> otherwise.</returns>
        /// <param name="preference">Preference.</param>
        public override bool OnPreferenceTreeClick(Preference preference)
        {
            return base.OnPreferenceTreeClick(preference);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only the exact sizes 15, 20, 25, 30 and 35 get a summary; any other size leaves the
        /// previous summary unchanged.
        /// </summary>
        private void
        SetFontSize()
        {
            var pref = (ListPreference)FindPreference("fontsize");

            // FindPreference returns null when the key is absent from the inflated XML, so the
            // null check skips the summary update.
            if (!object.Equals(pref, null))
            {
                switch (Library.Settings.fontsize)
                {
                    case 15:
                        pref.SetSummary(Resource.String.sz_Small);
                        break;
                    case 20:
                        pref.SetSummary(Resource.String.sz_Normal);
                        break;
                    case 25:
                        pref.SetSummary(Resource.String.sz_Big);
                        break;
                    case 30:
                        pref.SetSummary(Resource.String.sz_Bigger);
                        break;
                    case 35:
                        pref.SetSummary(Resource.String.sz_Biggest);
                        break;
                }
            }
        }

        private void
        SetBarcode()
        {
            // Get the ListPreference object.
            var pref = (ListPreference)FindPreference("barcode");

            // Unlike SetFontSize, this has no null check, so a missing "barcode" preference throws
            // here.
            switch ((BarcodeFormat)Library.Settings.barcode)
            {
                case BarcodeFormat.Unknown:
                    pref.SetSummary(Resource.String.barcode_unknown);
                    break;
                case BarcodeFormat.Ean8:
                    pref.SetSummary(Resource.String.barcode_ean8);
                    break;
                case BarcodeFormat.Ean13:
                    pref.SetSummary(Resource.String.barcode_ean13);
                    break;
                case BarcodeFormat.Code39:
                    pref.SetSummary(Resource.String.barcode_code39);
                    break;
                case BarcodeFormat.Code128:
                    pref.SetSummary(Resource.String.barcode_code128);
                    break;
            }
        }

        private void
        SetShipment()
        {
            // Get the ListPreference object.
            var pref = (ListPreference)FindPreference("shipment");

            switch ((Library.Shipment)Library.Settings.shipment)
            {
                case Library.Shipment.Customer:
                    pref.SetSummary(Resource.String.pc_shipment_customer);
                    break;
                case Library.Shipment.Shelf:
                    pref.SetSummary(Resource.String.pc_shipment_shelf);
                    break;
            }
        }

        private void
        SetUnit()
        {
            // Get the ListPreference object.
            var pref = (ListPreference)FindPreference("DimensionIn");

            switch (Library.Settings.UnitType)
            {
                case (int)DimensionIn.Meters:
                    pref.SetSummary(Resource.String.m_Meters);
                    break;
                case (int)DimensionIn.Centimeters:
                    pref.SetSummary(Resource.String.m_Centimeters);
                    break;
                case (int)DimensionIn.Milimeters:
                    pref.SetSummary(Resource.String.m_Milimeters);
                    break;
            }
        }

        #endregion
    }

    /// <summary>
    /// Settings for the scanner device and the label printer, read into Library.Settings as they
    /// change.
    /// </summary>
    public class Peripherals : PreferenceFragmentCompat, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        #region Private Variables

        private ObservableCollection<Plugin.BxlMpXamarinSDK.Abstractions.MposConnectionInformation> deviceList;

        #endregion

        #region Overrided Methods

        /// <summary>
        /// Called when the fragment is starting
        /// </summary>
        /// <param name="savedInstanceState">Saved instance state.</param>
        public override void
        OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                // Set from XML or Default Values
                PreferenceManager.SetDefaultValues(Activity, Resource.Xml.pref_peripherals, false);
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }

            // With no Bluetooth adapter the scanner list keeps its XML entries; otherwise it is
            // replaced with the paired devices.
            if (!object.Equals(Helper.BluetoothAdapter, null))
            {
                var pref = (ListPreference)FindPreference("BarCodeDevice");
                // Device names are used as both the label and the stored value, so two paired
                // devices with the same name cannot be told apart.
                var names = Helper.BluetoothAdapter.BondedDevices.Cast<BluetoothDevice>().Select((i) => i.Name).ToArray();

                pref.SetEntries(names);
                pref.SetEntryValues(names);
            }
        }

        /// <summary>
        /// Called when preferences are created through the activity
        /// </summary>
        /// <returns>The view created.</returns>
        /// <param name="inflater">Inflater.</param>
        /// <param name="container">Container.</param>
        /// <param name="savedInstanceState">Saved instance state.</param>
        public override View
        OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        /// <summary>
        /// Start this fragment
        /// </summary>
        public override void
        OnStart()
        {
            base.OnStart();

            try
            {
                // The summary is set straight from the stored device name; exceptions are shown as
                // a toast rather than stopping start-up.
                FindPreference("BarCodeDevice").Summary = Library.Settings.BarCodeDevice;
                SetInterface();
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Unregister the preference change listener
        /// </summary>
        public override void
        OnPause()
        {
            base.OnPause();

            try
            {
                // Unregister the preference change listener
                PreferenceManager.SharedPreferences.UnregisterOnSharedPreferenceChangeListener(this);
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Registers the preference change listener
        /// This fragment implements ISharedPreferencesOnSharedPreferenceChangeListener
        /// </summary>
        public override void
        OnResume()
        {
            base.OnResume();

            try
            {
                // Register the preference change listener
                PreferenceManager.SharedPreferences.RegisterOnSharedPreferenceChangeListener(this);
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Sets the preferences from a preference file
        /// </summary>
        /// <param name="savedInstanceState">Saved instance state.</param>
        /// <param name="rootKey">Root preference.</param>
        public override void
        OnCreatePreferences(Bundle savedInstanceState, string rootKey)
        {
            try
            {
                AddPreferencesFromResource(Resource.Xml.pref_peripherals);
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// The preference values has changed
        /// React to the change, show summaries
        /// </summary>
        /// <param name="sharedPreferences">Shared preferences.</param>
        /// <param name="key">Preference root Key.</param>
        public void
        OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
            switch (key)
            {
                case "BarCodeDevice":
                    var prefBarCode = (ListPreference)FindPreference("BarCodeDevice");

                    // The chosen name is stored as is and also shown as the summary.
                    Library.Settings.BarCodeDevice = prefBarCode.Value;
                    prefBarCode.Summary = prefBarCode.Value;
                    break;
                case "PrinterInterfaceType":
                    Library.Settings.PrinterInterfaceType = Convert.ToInt32(
                        ((ListPreference)FindPreference("PrinterInterfaceType"))
                    .Value);
                    SetInterface();
                    break;
                case "PrinterName":
                    Library.Settings.PrinterName = ((ListPreference)FindPreference("PrinterName")).Value;
                    SetInterface();
                    break;
            }
        }

        /// <summary>
        /// On preference tree click
        /// </summary>
        /// <returns><c>true</c> if desired event was handled <c>false</c> otherwise.</returns>
        /// <param name="preference">Preference.</param>
        public override bool OnPreferenceTreeClick(Preference preference)
        {
            // The printer list is rebuilt on each tap, before the base class opens the dialog, so
            // the dialog shows the result of this search.
            if (preference.Key == "PrinterName")
            {
                var lookup = Plugin.BxlMpXamarinSDK.MPosLookupUtil.Current;
                // The stored interface number is passed to the SDK unchanged; SetInterface shows
                // 1, 2 and 4 as Bluetooth, TCP and USB.
                var type = (Plugin.BxlMpXamarinSDK.Abstractions.MPosInterfaceType)Library.Settings.PrinterInterfaceType;

                // Result blocks the UI thread until the device search finishes.
                if (lookup.refreshDeivcesList((int)type, 5).Result == (int)Plugin.BxlMpXamarinSDK.Abstractions.MPosResult.Success)
                {
                    deviceList = lookup.getDeviceList((int)type);

                    // When the search succeeds but finds nothing, the earlier entries stay in
                    // place.
                    if (deviceList.Count > 0)
                    {
                        var pref = (ListPreference)FindPreference("PrinterName");
                        // Both entries and values are device addresses, so the stored PrinterName
                        // is an address.
                        var addresses = deviceList.Cast<Plugin.BxlMpXamarinSDK.Abstractions.MposConnectionInformation>().Select
                                        ((i) => i.Address).ToArray();
                        var devices = deviceList.Cast<Plugin.BxlMpXamarinSDK.Abstractions.MposConnectionInformation>().Select
                                      ((i) => i.Address).ToArray();
                        pref.SetEntries(addresses);
                        pref.SetEntryValues(devices);
                    }
                }
                else
                {
                    var pref = (ListPreference)FindPreference("PrinterName");

                    // On a failed search the list is emptied so that a stale printer cannot be
                    // picked.
                    pref.SetEntries(new string[] {});
                    pref.SetEntryValues(new string[] {});
                    Helper.ErrorMessage
                        (
                            "Αναζήτηση εκτυπωτή",
                            "Δεν βρέθηκε εκτυπωτής !",
                            false
                        );
                }
            }

            return base.OnPreferenceTreeClick(preference);
        }

        #endregion

        #region Private Methods

        void
        SetInterface()
        {
            var pref = (ListPreference)FindPreference("PrinterInterfaceType");

            // Any other interface number leaves the summary unchanged.
            switch (Library.Settings.PrinterInterfaceType)
            {
                case 1:
                    pref.SetSummary(Resource.String.pc_interface_BTH);
                    break;
                case 2:
                    pref.SetSummary(Resource.String.pc_interface_TCP);
                    break;
                case 4:
                    pref.SetSummary(Resource.String.pc_interface_USB);
                    break;
            }
        }

        #endregion
    }

    /// <summary>
    /// Loads pref_tts; changes here are saved but not copied into Library.Settings.
    /// </summary>
    public class tts : PreferenceFragmentCompat, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        #region Overrided Methods

        /// <summary>
        /// Called when the fragment is starting
        /// </summary>
        /// <param name="savedInstanceState">Saved instance state.</param>
        public override void
        OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                // Set from XML or Default Values
                PreferenceManager.SetDefaultValues(Activity, Resource.Xml.pref_tts, false);
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Called when preferences are created through the activity
        /// </summary>
        /// <returns>The view created.</returns>
        /// <param name="inflater">Inflater.</param>
        /// <param name="container">Container.</param>
        /// <param name="savedInstanceState">Saved instance state.</param>
        public override View
        OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        /// <summary>
        /// Start this fragment
        /// </summary>
        public override void
        OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Unregister the preference change listener
        /// </summary>
        public override void
        OnPause()
        {
            base.OnPause();

            try
            {
                // Unregister the preference change listener
                PreferenceManager.SharedPreferences.UnregisterOnSharedPreferenceChangeListener(this);
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Registers the preference change listener
        /// This fragment implements ISharedPreferencesOnSharedPreferenceChangeListener
        /// </summary>
        public override void
        OnResume()
        {
            base.OnResume();

            try
            {
                // Register the preference change listener
                PreferenceManager.SharedPreferences.RegisterOnSharedPreferenceChangeListener(this);
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Sets the preferences from a preference file
        /// </summary>
        /// <param name="savedInstanceState">Saved instance state.</param>
        /// <param name="rootKey">Root preference.</param>
        public override void
        OnCreatePreferences(Bundle savedInstanceState, string rootKey)
        {
            try
            {
                AddPreferencesFromResource(Resource.Xml.pref_tts);
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// The preference values has changed
        /// </summary>
        /// <param name="sharedPreferences">Shared preferences.</param>
        /// <param name="key">Preference root Key.</param>
        public void
        OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
        }

        /// <summary>
        /// On preference tree click
        /// </summary>
        /// <returns><c>true</c> if desired event was handled <c>false</c> otherwise.</returns>
        /// <param name="preference">Preference.</param>
        public override bool OnPreferenceTreeClick(Preference preference)
        {
            return base.OnPreferenceTreeClick(preference);
        }

        #endregion
    }
}
