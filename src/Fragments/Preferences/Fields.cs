/*
 * Hosts a preference screen inflated from the fields XML resource. Its defaults are written to
 * shared preferences when the fragment is created, the screen itself is built in
 * OnCreatePreferences, and a change listener is attached only between OnResume and OnPause. A
 * failure in any of these steps is shown as a short toast instead of being thrown.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Preference;
using Plugin.BxlMpXamarinSDK.Abstractions;
using System;

namespace Warehouse.Fragments.Preferences
{
    public class Fields : PreferenceFragmentCompat, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                // With readAgain set to false, defaults are only written the first time this runs,
                // so values the user has already changed are kept.
                AndroidX.Preference.PreferenceManager.SetDefaultValues(Activity, Resource.Xml.fields, false);
            }
            catch (Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnStart()
        {
            base.OnStart();
        }         

        public override void OnPause()
        {
            base.OnPause();
            try
            {
                // Pairs with the registration in OnResume so that no change callbacks reach a
                // paused fragment.
                this.PreferenceManager.SharedPreferences.UnregisterOnSharedPreferenceChangeListener(this);
            }
            catch (Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            try
            {
                this.PreferenceManager.SharedPreferences.RegisterOnSharedPreferenceChangeListener(this);
            }
            catch (Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }

        public override void OnCreatePreferences(Bundle savedInstanceState, string rootKey)
        {
            try
            {
                this.AddPreferencesFromResource(Resource.Xml.fields);
            }
            catch (Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Receives change callbacks while the fragment is resumed; no key triggers any action
        /// here.
        /// </summary>
        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
        }

        public override bool OnPreferenceTreeClick(Preference preference)
        {
            // No key is matched here, so every click goes on to the base handling below.
            switch (preference.Key)
            {
            }

            return base.OnPreferenceTreeClick(preference);
        }
    }
}
