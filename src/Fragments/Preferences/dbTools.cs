/*
 * Shows the database-tools preference screen and acts on two of its entries: one mails the local
 * database file as an attachment, the other wipes the database after the user confirms. Preference
 * defaults, screen inflation and the change-listener lifecycle follow the same pattern as the
 * other preference fragments, with failures reported as toasts. Clicks are routed by preference
 * key in OnPreferenceTreeClick, and base handling still runs after either action.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Preference;
using System;
using System.Threading.Tasks;
using Warehouse.Library.Data;
using Warehouse.Library.Views;
using Warehouse.Library;

namespace Warehouse.Fragments.Preferences
{
    public class dbTools : PreferenceFragmentCompat, ISharedPreferencesOnSharedPreferenceChangeListener
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            try
            {
                // Because readAgain is false, defaults from db_tools are applied only once and
                // user edits are left intact.
                AndroidX.Preference.PreferenceManager.SetDefaultValues(Activity, Resource.Xml.db_tools, false);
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
                // The listener is registered here and removed in OnPause, so change callbacks only
                // arrive while the screen is visible.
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
                this.AddPreferencesFromResource(Resource.Xml.db_tools);
            }
            catch (Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }

        public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
        {
        }

        public override bool OnPreferenceTreeClick(Preference preference)
        {
            switch (preference.Key)
            {
                case "UploadDatabase":
                    // Started without awaiting; BackupAsync shows its own failures.
                    this.BackupAsync();
                    break;

                case "CleanDatabase":
                    // Clean only runs from the dialog's positive button; the negative button
                    // leaves the database untouched.
                    var builder = new Android.App.AlertDialog.Builder(this.Activity);

                    builder.SetTitle("Καθαρισμός βάσης")
                        .SetMessage("Θέλετε να καθαρίσετε την βάση δεδομένων ? Η εργασία δεν μπορεί να αναιρεθεί")
                        .SetPositiveButton("Εντάξει", (a, b) =>
                        {
                            // The shared helper is cast to SqlliteHelper, so Helper.dbHelper must
                            // be that type; a false return from Clean selects the error toast
                            // instead of the success one.
                            if (((SqlliteHelper)Helper.dbHelper).Clean())
                            {
                                // RunOnUiThread runs the toast straight away when already on the
                                // UI thread and posts it otherwise.
                                Activity.RunOnUiThread(() =>
                                {
                                    Toast.MakeText(Activity, "Επιτυχής καθαρισμός βάσης δεδομένων", ToastLength.Short).Show();
                                });
                            }
                            else
                            {
                                Activity.RunOnUiThread(() =>
                                {
                                    Toast.MakeText(Activity, "ΣΦΑΛΜΑ ΚΑΘΑΡΙΣΜΟΥ ΒΑΣΗΣ ΔΕΔΟΜΕΝΩΝ", ToastLength.Short).Show();
                                });
                            }
                        })
                        .SetNegativeButton("Ακυρο", (a, b) => { })
                        .Show();

                    break;
            }

            // Both handled keys also reach the base handler, so its result is what every click
            // returns.
            return base.OnPreferenceTreeClick(preference);
        }

        /// <summary>
        /// Opens the device mail composer with the database file attached. It finishes once the
        /// composer has been launched, or after a toast if attaching or launching throws.
        /// </summary>
        async System.Threading.Tasks.Task BackupAsync()
        {
            // Both experimental features are switched on before the email is built, because
            // Xamarin.Essentials gates attachments and file sharing behind them.
            Xamarin.Essentials.ExperimentalFeatures.Enable(Xamarin.Essentials.ExperimentalFeatures.EmailAttachments);
            Xamarin.Essentials.ExperimentalFeatures.Enable(Xamarin.Essentials.ExperimentalFeatures.ShareFileRequest);

            var message = new Xamarin.Essentials.EmailMessage
            {
                Subject = "Hello",
                Body = "World"
            };

            var fname = "Warehoust.db";
            // The file is looked up in the app-specific external Downloads folder. This method
            // does not create it, so it must already exist there when the key is clicked.
            var path = System.IO.Path.Combine(Android.App.Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads).ToString(), fname);

            try
            {
                message.Attachments.Add(new Xamarin.Essentials.EmailAttachment(path));

                // Awaiting inside the try keeps exceptions from the composer in this catch, so
                // they surface as a toast.
                await Xamarin.Essentials.Email.ComposeAsync(message);
            }
            catch (Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }
    }
}
