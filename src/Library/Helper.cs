using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Widget;
using Warehouse.Library.Data;
using Warehouse.Library.Views;
using Xamarin.Essentials;

namespace Warehouse.Library
{
    /// <summary>
    /// Κοινές λειτουργίες της εφαρμογής: η βάση δεδομένων σε χρήση, μηνύματα, ήχοι και λίστες επιλογής.
    /// </summary>
    static class Helper
    {
        static iDataHelper _dbHelper = null;

        /// <summary>
        /// Η βάση δεδομένων σε χρήση: ο SQL Server όταν η εργασία είναι σε σύνδεση, αλλιώς το τοπικό
        /// αρχείο. Δημιουργείται στην πρώτη χρήση· με null δημιουργείται ξανά από τις τρέχουσες ρυθμίσεις.
        /// </summary>
        public static iDataHelper dbHelper
        {
            get
            {
                if (Is_null(_dbHelper))
                {
                    if (Settings.WorkOnLine)
                        _dbHelper = new SqlServerHelper();
                    else
                        _dbHelper = new SqlliteHelper();
                }
                return _dbHelper;
            }
            set { _dbHelper = value; }
        }

        public static Android.Bluetooth.BluetoothAdapter BluetoothAdapter
        {
            get { return Android.Bluetooth.BluetoothAdapter.DefaultAdapter; }
        }

        public static bool Is_null(object o)
        {
            return object.Equals(o, null);
        }

        /// <summary>
        /// Εμφανίζει ένα μήνυμα. Με Dialog ανοίγει παράθυρο που κλείνει ο χρήστης· χωρίς αυτό (λάθη
        /// σάρωσης) δίνει ήχο λάθους και σύντομο μήνυμα, ώστε η σάρωση να συνεχίζει. Το μήνυμα
        /// ακούγεται όταν το ζητούν οι ρυθμίσεις ομιλίας.
        /// </summary>
        public static void ErrorMessage(string Title, string Message, bool Dialog = true)
        {
            if (Settings.tts_Enabled && Settings.tts_ErrorMessages && !string.IsNullOrEmpty(Message))
                _ = TextToSpeech.SpeakAsync(Message);

            Activity activity = Platform.CurrentActivity;
            if (Is_null(activity))
                return;

            activity.RunOnUiThread(() =>
            {
                if (Dialog)
                {
                    new AlertDialog.Builder(activity)
                        .SetTitle(Title)
                        .SetMessage(Message)
                        .SetPositiveButton(Resource.String.OK, (s, e) => { })
                        .Show();
                }
                else
                {
                    PlaySound(Tone.SupError);
                    Toast.MakeText(activity, Message, ToastLength.Long).Show();
                }
            });
        }

        public static void PlaySound(Tone tone)
        {
            ToneGenerator generator = new ToneGenerator(Stream.Notification, 100);
            generator.StartTone(tone, 200);
        }

        /// <summary>
        /// Λίστα μίας επιλογής με τις εγγραφές του πίνακα του πεδίου, στη σειρά της λίστας του
        /// dbHelper, ώστε η επιλεγμένη θέση να δείχνει την ίδια εγγραφή. Προεπιλέγεται η εγγραφή OID.
        /// </summary>
        public static AlertDialog CarpetFeatureDialog(Context context, CarpetFeature Feature, EventHandler<DialogClickEventArgs> PositiveClick, Guid OID)
        {
            Data.Tables.TableObject[] rows;
            switch (Feature.Source)
            {
                case ScanItemSource.Collaborator:
                    rows = dbHelper.Collaborators.ToArray();
                    break;
                case ScanItemSource.Seazon:
                    rows = dbHelper.Seazons.ToArray();
                    break;
                case ScanItemSource.Category:
                    rows = dbHelper.Categories.ToArray();
                    break;
                case ScanItemSource.Quality:
                    rows = dbHelper.Qualities.ToArray();
                    break;
                case ScanItemSource.Color:
                    rows = dbHelper.Colors.ToArray();
                    break;
                case ScanItemSource.Size:
                    rows = dbHelper.Sizes.ToArray();
                    break;
                case ScanItemSource.Shelf:
                    rows = dbHelper.Shelves.ToArray();
                    break;
                default:
                    rows = new Data.Tables.TableObject[0];
                    break;
            }

            return ChoiceDialog(context, Feature.Caption.Text, rows, PositiveClick, OID);
        }

        /// <summary>
        /// Λίστα μίας επιλογής με τις εργασίες του τύπου και την κενή εργασία, με το ίδιο φίλτρο και
        /// την ίδια σειρά που διαβάζουν οι καλούντες.
        /// </summary>
        public static AlertDialog CarpetServiceDialog(Context context, ServiceType Type, EventHandler<DialogClickEventArgs> PositiveClick, Guid OID)
        {
            var rows = dbHelper.Services.Where(srv => srv.ServiceType.Equals(Type) | srv.OID.Equals(Guid.Empty)).ToArray();

            return ChoiceDialog(context, "Εργασίες", rows, PositiveClick, OID);
        }

        static AlertDialog ChoiceDialog(Context context, string Title, Data.Tables.TableObject[] rows, EventHandler<DialogClickEventArgs> PositiveClick, Guid OID)
        {
            string[] items = rows.Select(r => r.DESCRIPTION).ToArray();
            int selected = Array.FindIndex(rows, r => r.OID == OID);

            return new AlertDialog.Builder(context)
                .SetTitle(Title)
                .SetSingleChoiceItems(items, selected, (s, e) => { })
                .SetPositiveButton(Resource.String.OK, PositiveClick)
                .SetNegativeButton(Resource.String.Cancel, (s, e) => { })
                .Create();
        }

        /// <summary>
        /// Ελέγχει τις νέες ρυθμίσεις σύνδεσης με τον SQL Server ανοίγοντας μια σύνδεση με αυτές.
        /// </summary>
        public static bool IsNewConnectionValid()
        {
            try
            {
                using (SqlServerHelper server = new SqlServerHelper())
                {
                    server.Open().Wait();
                    return server.IsConnectionValid();
                }
            }
            catch (Exception ex)
            {
                ErrorMessage("Σύνδεση με βάση δεδομένων", (ex.InnerException ?? ex).Message);
                return false;
            }
        }
    }
}
