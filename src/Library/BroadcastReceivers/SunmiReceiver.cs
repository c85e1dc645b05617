/*
 * Takes scanned barcode text from an intent's data extra, picks a barcode format from its length,
 * and passes the result to the fragment the Root activity currently shows. EAN-13 codes must be
 * numeric and are cut to at most 12 characters. Codes of unrecognized length are rejected with an
 * error dialog. When network access is missing or unknown and the SQL Server helper is active, the
 * scan is refused. Only NewPacking, NewInventory and TimeStamp fragments receive scans, matched by
 * exact type; with any other fragment, or none, the scan is dropped.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Xamarin.Essentials;

namespace Warehouse.Library.BroadcastReceivers
{
    [BroadcastReceiver]
    public class SunmiReceiver : BroadcastReceiver
    {
        private static String ACTION_DATA_CODE_RECEIVED = "com.sunmi.scanner.ACTION_DATA_CODE_RECEIVED";
        private static String DATA = "data";
        private static String SOURCE = "source_byte";

        public override void OnReceive(Context context, Intent intent)
        {
            // A missing or empty extra ends the method without any message.
            var code_scanned = intent.GetStringExtra(DATA);

            if (code_scanned != null && !string.IsNullOrEmpty(code_scanned))
            {
                string code = null;
                BarcodeFormat barcodeType = format(code_scanned);

                if ( barcodeType == BarcodeFormat.Ean13)
                {
                    // Text that long.TryParse rejects, such as text with letters, shows an error
                    // dialog instead of starting a search.
                    if ( !long.TryParse(code_scanned, out _))
                    {
                        String error_title = "Αναζήτηση είδους";
                        String error_msg = String.Format("Ο κωδικός είδους πρέπει να είναι αριθμός ! {0}", code_scanned);
                        Library.Helper.ErrorMessage(error_title, error_msg);

                        return;
                    }

                    // Keeps the first 12 digits and drops the check digit. A 12-digit code stays
                    // unchanged, and so does a 7- or 8-digit item code when the configured item
                    // format is Ean13.
                    code = code_scanned.Substring(0, Math.Min(12, code_scanned.Length));
                }
                else if (barcodeType != BarcodeFormat.Unknown)
                {
                    code = code_scanned;
                }
                else
                {
                    String error_title = "Αναζήτηση είδους";
                    String error_msg = String.Format("Ο τύπος γραμμωτού κώδικα δεν αναγνωρίστηκε ! {0}", code_scanned);
                    Library.Helper.ErrorMessage(error_title, error_msg);

                    return;
                }

                // Assumes the current activity is Root, because the cast fails otherwise.
                AndroidX.Fragment.App.Fragment  currentFragment = ((Root)Platform.CurrentActivity).mCurrentFragment;

                // The | operator binds tighter than &&, so this reads as (None or Unknown) and the
                // helper is SqlServerHelper. With any other helper, the scan goes ahead offline.
                if (  Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.None |  Connectivity.NetworkAccess == Xamarin.Essentials.NetworkAccess.Unknown 
                    && Library.Helper.dbHelper.GetType() == typeof(Data.SqlServerHelper) )
                {
                    String error_title = "Αναζήτηση είδους";
                    String error_msg = "Δεν υπάρχει ενεργή σύνδεση δικτύου !";
                    Library.Helper.ErrorMessage(error_title, error_msg);

                    return;
                }

                // Built with the length-based format. The inventory and time-stamp branches below
                // replace it.
                Result scan = new Result(code, barcodeType);

                // GetType equality matches exact types only, so a subclass of these fragments
                // would not receive scans.
                if ( !object.Equals(currentFragment , null) &&
                    (currentFragment.GetType() == typeof(Fragments.NewPacking)  |
                     currentFragment.GetType() == typeof(Fragments.NewInventory) | 
                     currentFragment.GetType() == typeof(Fragments.TimeStamp)) 

                    )
                {
                    if (currentFragment.GetType() == typeof(Fragments.NewPacking))
                    {
                        ((Fragments.NewPacking)currentFragment).QueryScanResult(scan);
                    }
                    else if (currentFragment.GetType() == typeof(Fragments.NewInventory))
                    {
                        Fragments.NewInventory inventory = (Fragments.NewInventory)currentFragment;

                        // Inventory overrides the length-based format. A Code source uses the
                        // configured item format, and any other source is treated as Code39.
                        if ( inventory.CurrentFeature.Source == ScanItemSource.Code )
                        {
                            scan = new Result(code, (BarcodeFormat)Settings.barcode);
                        }
                        else
                        {
                            scan = new Result(code, BarcodeFormat.Code39);
                        }

                        inventory.QueryScanResult(scan);
                    }
                    else if (currentFragment.GetType() == typeof(Fragments.TimeStamp))
                    {
                        Fragments.TimeStamp timeStamp = (Fragments.TimeStamp)currentFragment;
                        // TimeStamp always gets the configured item format, whatever length was
                        // detected.
                        scan = new Result(code, (BarcodeFormat)Settings.barcode);

                        timeStamp.QueryScanResult(scan);
                    }
                }
            }
        }

        /// <summary>
        /// Maps code length to a format. For example, 4 characters give Code39, 8 give the
        /// configured Settings.barcode, 10 give Code128 and 13 give Ean13. Lengths 1, 11 and
        /// anything above 13 give Unknown.
        /// </summary>
        private BarcodeFormat format(String code)
        {
            BarcodeFormat result = BarcodeFormat.Unknown;

            switch (code.Length)
            {
                //Barcodes that represent Carpets
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    result = BarcodeFormat.Code39;
                    break;

                //Barcodes that represent Items
                case 7:
                case 8:
                    result = (BarcodeFormat)Settings.barcode;
                    break;

                //Barcodes that represent Invoices
                case 9:
                case 10:
                    result = BarcodeFormat.Code128;
                    break;

                //Barcodes that represent Samples
                case 12:
                case 13:
                    result = BarcodeFormat.Ean13;
                    break;
                default:
                    result = BarcodeFormat.Unknown;
                    break;
            }

            return result;
        }

    }
}
