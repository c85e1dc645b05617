/*
 * Exposes app settings as static properties backed by the default Android SharedPreferences. Each
 * getter reads the stored value, using a default when the key is absent, and each setter writes
 * through Edit().Commit(), which saves synchronously before returning. Numbers are kept as strings
 * and converted on every read, so a stored string that isn't a number makes its getter throw.
 * IsFieldEnabled maps a ScanItemSource to its Enable flag. Some stored keys differ from the
 * property names, and renaming a key drops the saved value back to its default.
 */
using System;
using System.Text;
using Android.Content;
using Android.Preferences;
using Warehouse.Fragments;
using Warehouse.Library.Data;
using Warehouse.Library.Data.Tables;

namespace Warehouse.Library
{
    class Settings
    {
        /// <summary>
        /// Written with float.ToString and read with Convert.ToSingle, both under the current
        /// culture, so a value round-trips only while that culture stays the same. The default
        /// 15.0F is stored as "15".
        /// </summary>
        public static float fontsize
        {
            get { return Convert.ToSingle(prefs.GetString("fontsize", 15.0F.ToString())); }
            set { prefs.Edit().PutString("fontsize", value.ToString()).Commit(); }
        }
        /// <summary>
        /// Created once, when Settings is first used, from the application context, so that context
        /// must exist by then. Every property reads and writes through this instance.
        /// </summary>
        public static ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);

        /// <summary>
        /// Exposes the key as a constant, so the same preference can be addressed by key as well as
        /// through the property.
        /// </summary>
        public const string WorkOnLineKey = "WorkOnLine";
        public static bool WorkOnLine
        {
            get { return prefs.GetBoolean(WorkOnLineKey, false); }
            set { prefs.Edit().PutBoolean(WorkOnLineKey, value).Commit(); }
        }
        public const string ServerKey = "Server";
        public static string Server
        {
            // When nothing is stored, returns the key text itself, "Server".
            get { return prefs.GetString(ServerKey, ServerKey); }
            set { prefs.Edit().PutString(ServerKey, value).Commit(); }
        }
        public const string DatabaseKey = "Database";
        public static string Database
        {
            get { return prefs.GetString(DatabaseKey, "db"); }
            set { prefs.Edit().PutString(DatabaseKey, value).Commit(); }
        }
        public const string UserNameKey = "User";
        public static string User
        {
            get { return prefs.GetString(UserNameKey, "sa"); }
            set { prefs.Edit().PutString(UserNameKey, value).Commit(); }
        }
        public const string PasswordKey = "Password";
        public static string Password
        {
            get { return prefs.GetString(PasswordKey, "PASSWORD_PLACEHOLDER"); }
            set { prefs.Edit().PutString(PasswordKey, value).Commit(); }
        }


        /// <summary>
        /// This and the next three booleans default to false. This one is persisted under the
        /// lowercase key "collaborators", not under the property name.
        /// </summary>
        public static bool Collaborators
        {
            get { return prefs.GetBoolean("collaborators", false); }
            set { prefs.Edit().PutBoolean("collaborators", value).Commit(); }
        }
        public static bool DocuNumbers
        {
            get { return prefs.GetBoolean("DocuNumbers", false); }
            set { prefs.Edit().PutBoolean("DocuNumbers", value).Commit(); }
        }
        public static bool CategoryOnTimestamp
        {
            get { return prefs.GetBoolean("CategoryOnTimestamp", false); }
            set { prefs.Edit().PutBoolean("CategoryOnTimestamp", value).Commit(); }
        }

        public static bool CheckForDims
        {
            get { return prefs.GetBoolean("CheckForDims", false); }
            set { prefs.Edit().PutBoolean("CheckForDims", value).Commit(); }
        }



        /// <summary>
        /// The persisted key is "DimensionIn", not the property name. Renaming the key would make
        /// stored values fall back to the default, Centimeters.
        /// </summary>
        public static int UnitType
        {
            get
            {
                return Convert.ToInt32(prefs.GetString("DimensionIn", ((int)DimensionIn.Centimeters).ToString()));
            }
            set
            {
                prefs.Edit().PutString("DimensionIn", value.ToString()).Commit();
            }
        }



        /// <summary>
        /// Stored as a string, default Ean8. ReadThread casts this number to BarcodeFormat for
        /// unprefixed scans of 7 or 8 characters, so it must hold a valid BarcodeFormat value.
        /// </summary>
        public static int barcode
        {
            get { return Convert.ToInt32(prefs.GetString("barcode", ((int)BarcodeFormat.Ean8).ToString())); }
            set { prefs.Edit().PutString("barcode", value.ToString()).Commit(); }
        }
        /// <summary>
        /// Stored as a string. It defaults to the integer value of Shipment.Customer and is parsed
        /// back with Convert.ToInt32.
        /// </summary>
        public static int shipment
        {
            get { return Convert.ToInt32(prefs.GetString("shipment", ((int)Shipment.Customer).ToString())); }
            set { prefs.Edit().PutString("shipment", value.ToString()).Commit(); }
        }

        public static string BarCodeDevice
        {
            get { return prefs.GetString("BarCodeDevice", "BS80+5653"); }
            set { prefs.Edit().PutString("BarCodeDevice", value).Commit(); }
        }



        /// <summary>
        /// Parsed with Convert.ToInt16, so a stored number outside the short range throws
        /// OverflowException. The default is 0.
        /// </summary>
        public static short InputType
        {
            get { return Convert.ToInt16(prefs.GetString("InputType", "0")); }
            set { prefs.Edit().PutString("InputType", value.ToString()).Commit(); }
        }

        /// <summary>
        /// The Enable flags default to true, except EnableQuality, which defaults to false.
        /// IsFieldEnabled reads them.
        /// </summary>
        public static bool EnableCollaborator
        {
            get { return prefs.GetBoolean("EnableCollaborator", true); }
            set { prefs.Edit().PutBoolean("EnableCollaborator", value).Commit(); }
        }
        public static bool EnableSeazon
        {
            get { return prefs.GetBoolean("EnableSeazon", true); }
            set { prefs.Edit().PutBoolean("EnableSeazon", value).Commit(); }
        }

        public static bool EnableCategory
        {
            get { return prefs.GetBoolean("EnableCategory", true); }
            set { prefs.Edit().PutBoolean("EnableCategory", value).Commit(); }
        }
        public static bool EnableQuality
        {
            get { return prefs.GetBoolean("EnableQuality", false); }
            set { prefs.Edit().PutBoolean("EnableQuality", value).Commit(); }
        }
        public static bool EnableColor
        {
            get { return prefs.GetBoolean("EnableColor", true); }
            set { prefs.Edit().PutBoolean("EnableColor", value).Commit(); }
        }
        public static bool EnableSize
        {
            get { return prefs.GetBoolean("EnableSize", true); }
            set { prefs.Edit().PutBoolean("EnableSize", value).Commit(); }
        }
        public static bool EnableDimensions
        {
            get { return prefs.GetBoolean("EnableDimensions", true); }
            set { prefs.Edit().PutBoolean("EnableDimensions", value).Commit(); }
        }
        public static bool EnableShelf
        {
            get { return prefs.GetBoolean("EnableShelf", true); }
            set { prefs.Edit().PutBoolean("EnableShelf", value).Commit(); }
        }

        /// <summary>
        /// Length and Width share EnableDimensions. DocuNum, Quantity, Pieces, Total, Code and any
        /// other value always return true, so this method never reports those fields as off. On a
        /// fresh install Quality returns false, because EnableQuality defaults to false. Each call
        /// reads preferences again, so a change takes effect on the next call.
        /// </summary>
        public static bool IsFieldEnabled(ScanItemSource Source)
        {
            switch (Source)
            {
                case ScanItemSource.Collaborator:
                    return EnableCollaborator;
                case ScanItemSource.Seazon:
                    return EnableSeazon;
                case ScanItemSource.Category:
                    return EnableCategory;
                case ScanItemSource.Quality:
                    return EnableQuality;
                case ScanItemSource.Color:
                    return EnableColor;
                case ScanItemSource.Size:
                    return EnableSize;
                case ScanItemSource.Length:
                    return EnableDimensions;
                case ScanItemSource.Width:
                    return EnableDimensions;
                case ScanItemSource.Shelf:
                    return EnableShelf;
                case ScanItemSource.DocuNum:
                case ScanItemSource.Quantity:
                case ScanItemSource.Pieces:
                case ScanItemSource.Total:
                case ScanItemSource.Code:
                default:
                    return true;
            }
        }


        /// <summary>
        /// The tts flags all default to true.
        /// </summary>
        public static bool tts_Enabled
        {
            get { return prefs.GetBoolean("tts_Enabled", true); }
            set { prefs.Edit().PutBoolean("tts_Enabled", value).Commit(); }
        }


        public static bool tts_ScannerData
        {
            get { return prefs.GetBoolean("tts_ScannerData", true); }
            set { prefs.Edit().PutBoolean("tts_ScannerData", value).Commit(); }
        }

        public static bool tts_ActiveFieldCaption
        {
            get { return prefs.GetBoolean("tts_ActiveFieldCaption", true); }
            set { prefs.Edit().PutBoolean("tts_ActiveFieldCaption", value).Commit(); }
        }
        public static bool tts_ErrorMessages
        {
            get { return prefs.GetBoolean("tts_ErrorMessages", true); }
            set { prefs.Edit().PutBoolean("tts_ErrorMessages", value).Commit(); }
        }

        public static bool tts_NetworkChanges
        {
            get { return prefs.GetBoolean("tts_NetworkChanges", true); }
            set { prefs.Edit().PutBoolean("tts_NetworkChanges", value).Commit(); }
        }
        public static bool tts_CarpetWarnings
        {
            get { return prefs.GetBoolean("tts_CarpetWarnings", true); }
            set { prefs.Edit().PutBoolean("tts_CarpetWarnings", value).Commit(); }
        }

        /// <summary>
        /// Persisted under the lowercase key "item_autocreate".
        /// </summary>
        public static bool Item_autocreate
        {
            get { return prefs.GetBoolean("item_autocreate", true); }
            set { prefs.Edit().PutBoolean("item_autocreate", value).Commit(); }
        }
        /// <summary>
        /// Defaults to false, unlike the other two item flags.
        /// </summary>
        public static bool item_CheckOnInventory
        {
            get { return prefs.GetBoolean("item_CheckOnInventory", false); }
            set { prefs.Edit().PutBoolean("item_CheckOnInventory", value).Commit(); }
        }
        public static bool item_StorageInfo
        {
            get { return prefs.GetBoolean("item_StorageInfo", true); }
            set { prefs.Edit().PutBoolean("item_StorageInfo", value).Commit(); }
        }

        /// <summary>
        /// Stored as a string with default 1 and parsed with Convert.ToInt32.
        /// </summary>
        public static int PrinterInterfaceType
        {
            get { return Convert.ToInt32(prefs.GetString("PrinterInterfaceType", 1.ToString())); }
            set { prefs.Edit().PutString("PrinterInterfaceType", value.ToString()).Commit(); }
        }
        public static string PrinterName
        {
            get { return prefs.GetString("PrinterName", "Bixolon"); }
            set { prefs.Edit().PutString("PrinterName", value).Commit(); }
        }
        public static string PrinterAddress
        {
            get { return prefs.GetString("PrinterAddress", ""); }
            set { prefs.Edit().PutString("PrinterAddress", value).Commit(); }
        }

        /// <summary>
        /// Kept as a string, default "9100", so any numeric use needs its own conversion.
        /// </summary>
        public static string PrinterPort
        {
            get { return prefs.GetString("PrinterPort", "9100"); }
            set { prefs.Edit().PutString("PrinterPort", value).Commit(); }
        }



        /// <summary>
        /// Holds no instance state. Every member is static, so an instance adds nothing.
        /// </summary>
        public Settings()
        {
        }
    }
}
