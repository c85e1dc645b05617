/*
 * Keeps scanned carpets and their lookup tables (collaborators, seasons, categories, qualities,
 * colors, sizes, shelves, services) in a local SQLite file through sqlite-net, and serves lookups,
 * lists, daily counts and saves from it. The connection opens lazily in the db property on first
 * use. The constructor and Open both run CreateDatabase, which creates the tables and seeds each
 * lookup table with a placeholder row whose OID is Guid.Empty. Lookup lists are loaded once and
 * reused until RefreshTable or ResetConnection clears them; the seasons cache is static and shared
 * by every instance. Carpet queries reread the whole table each time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Media;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SQLite;
using Warehouse.Library.Data.Tables;

namespace Warehouse.Library.Data
{
    /// <summary>
    /// Τοπική Βάση Δεδομένων 
    /// </summary>
    class SqlliteHelper : GeneralHelper, iDataHelper, IDisposable
    {
        /// <summary>
        /// Σύνδεση Βάσης Δεδομένων
        /// </summary>
        SQLiteConnection _db = null;

        /// <summary>
        /// Έλεγχος Κατάστασης σύνδεσης
        /// </summary>
        protected bool _IsConnectionValid;

        /// <summary>
        /// Λίστα αντικειμένων στον πίνακα - Συνεργάτες
        /// </summary>
        List<Collaborators> _Collaborators = null;

        /// <summary>
        /// Λίστα αντικειμένων στον πίνακα - Σεζόν
        /// </summary>
        static List<Seazons> _Seazons = null;

        /// <summary>
        /// Λίστα αντικειμένων στον πίνακα - Είδος
        /// </summary>
        List<Categories> _Categories = null;

        /// <summary>
        /// Λίστα αντικειμένων στον πίνακα - Ποιότητα
        /// </summary>
        List<Qualities> _Qualities = null;

        /// <summary>
        /// Λίστα αντικειμένων στον πίνακα - Χρώμα
        /// </summary>
        List<Colors> _Colors = null;

        /// <summary>
        /// Λίστα αντικειμένων στον πίνακα - Διαστάσεις
        /// </summary>
        List<Sizes> _Sizes = null;

        /// <summary>
        /// Λίστα αντικειμένων στον πίνακα - Ράφια
        /// </summary>
        List<Shelves> _Shelves = null;

        /// <summary>
        /// Λίστα  αντικειμένων στον πίνακα - Εργασίες
        /// </summary>
        List<Warehouse.Library.Data.Tables.Services> _Services = null;

        #region "Properties"


        /// <summary>
        /// Reports this store as the local one; the value is fixed and does not depend on whether
        /// the connection is open.
        /// </summary>
        public ConnectionType ConnectionType { get { return ConnectionType.Local; } }

        /// <summary>
        /// Constractor Κλάσης
        /// </summary>
        public SqlliteHelper() : base()
        {
            // Constructing the helper opens the database file and makes sure the tables and
            // placeholder rows exist, so any failure here means the caller gets no instance at
            // all.
            try
            {
                CreateDatabase();
            }
            catch (Exception ex)
            {
         
                // The error is written to the debug log under the "Warehouse" tag before being
                // rethrown, so the caller of the constructor still receives it.
                Android.Util.Log.Debug("Warehouse", ex.Message);
                throw ex;
            }
        } // Constractor

        /// <summary>
        /// Βάση Δεδομένων
        /// </summary>
        public SQLiteConnection db
        {
            // Every query in this class goes through this getter, so any of them can trigger the
            // first open and, on failure, the sound and dialog below. The same connection is
            // handed back until Dispose, Close or ResetConnection drops it.
            get
            {
                if (object.Equals(_db, null))
                {
                    try
                    {
                        // The file sits in the app's external files directory for downloads. If
                        // that directory is unavailable the call yields null, ToString then
                        // throws, and that lands in the catch below like any other open failure.
                        string databasePath = Path.Combine(Android.App.Application.Context.GetExternalFilesDir(Android.OS.Environment.DirectoryDownloads).ToString(), "Warehoust.db");


                        // Dates are stored as ticks, so the day-range comparisons further down
                        // compare exact tick values and not text.
                        _db = new SQLiteConnection(databasePath, storeDateTimeAsTicks: true);
                        // This flag is set only on a successful open. ResetConnection and Close clear it.
                        _IsConnectionValid = true;
                    }
                    catch (Exception ex)
                    {
                        // When opening fails, the user gets a sound and a dialog on the current
                        // activity's UI thread, and the error goes on to the caller.
                        var notification = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
                        var ringtone = RingtoneManager.GetRingtone(Android.App.Application.Context, notification);
                        ringtone.Play();

                        // The dialog builder needs an activity, taken here from
                        // Xamarin.Essentials, and it is shown inside RunOnUiThread because the
                        // open can happen on a worker thread, as it does in Open.
                        var activity = Xamarin.Essentials.Platform.CurrentActivity;
                        activity.RunOnUiThread(() =>
                        {
                            var builder = new Android.App.AlertDialog.Builder(activity);
                            // The Ok button only dismisses the dialog; the open is not retried.
                            builder.SetNegativeButton("Ok", (s, e) => { return; });
                            Android.App.AlertDialog alert = builder.Create();
                            alert.SetTitle("Failure");
                            alert.SetMessage(ex.Message);
                            alert.Show();
                        });
                        throw;
                    }
                }

                return _db;
            }
        }


        /// <summary>
        /// Συνεργάτες
        /// </summary>
        public List<Collaborators> Collaborators
        {
            get
            {
                // Loads the collaborators once and keeps the list in _Collaborators until
                // RefreshTable("Collaborators") or ResetConnection clears it.
                if (_Collaborators == null)
                {
                    // The field is given an empty list before the query so the finally block below
                    // always has a list to count, even when opening the database or the query
                    // throws.
                    _Collaborators = new List<Collaborators>();

                    try
                    {
                        _Collaborators = db.Table<Collaborators>().Select(s => s).ToList();
                    }
                    catch (Exception ex)
                    {
                        // A failed load is reported but not rethrown, so callers always get a
                        // list, in the worst case holding only the fallback entry.
                        Helper.ErrorMessage(null, ex.Message, false);
                    }
                    finally
                    {
                        // When the table is empty or could not be read, an entry with OID
                        // Guid.Empty, code "000" and description "Αποθήκη" is added to the list
                        // only; it is not written to the table. Since the list stays cached, this
                        // entry keeps showing until a refresh.
                        if (_Collaborators.Count == 0)
                        {
                            if (object.Equals(_Collaborators, null))
                            {
                                _Collaborators = new List<Collaborators>();
                            }

                            _Collaborators.Add(new Collaborators() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "Αποθήκη", Sort = 0 });
                        }
                    }
                }

                return _Collaborators;
            }
        } // Collaborators

        /// <summary>
        /// Σεζόν
        /// </summary>
        public List<Seazons> Seazons
        {
            get
            {
                // The seasons cache is a static field, so the first instance to read it loads it
                // for all instances, and RefreshTable or ResetConnection on any instance forces
                // every instance to reload.
                if (_Seazons == null)
                {
                    _Seazons = new List<Seazons>();

                    try
                    {
                        _Seazons = db.Table<Seazons>().Select(s => s).ToList();
                    }
                    catch (Exception ex)
                    {
                        Helper.ErrorMessage(null, ex.Message, false);
                    }
                    finally
                    {
                        // This fallback season uses the current year as text for both code and
                        // description; it exists only in memory and only when no season row could
                        // be read.
                        if (_Seazons.Count == 0)
                        {
                            _Seazons.Add(new Seazons() { OID = Guid.Empty, CODE = DateTime.Now.Year.ToString(), DESCRIPTION = DateTime.Now.Year.ToString(), Sort = 0 });
                        }
                    }
                }

                return _Seazons;
            }
        } // Seazons

        /// <summary>
        /// Είδος
        /// </summary>
        public List<Categories> Categories
        {
            get
            {
                if (_Categories == null)
                {
                    _Categories = new List<Categories>();

                    try
                    {
                        // The first ToList ends the database query, so all rows are read and then
                        // sorted by CODE in memory. Codes compare as strings: "10" sorts before
                        // "9" because '1' comes before '9'.
                        _Categories = db.Table<Categories>().Select(s => s).ToList().OrderBy(x => x.CODE).ToList();
                    }
                    catch (Exception ex)
                    {
                        Helper.ErrorMessage(null, ex.Message, false);
                    }
                    finally
                    {
                        if (_Categories.Count == 0)
                        {
                            // The fallback category carries CategoryType Carpet, set on this
                            // in-memory entry.
                            _Categories.Add(new Categories() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "Αγνωστη", Sort = 0, CategoryType = CategoryType.Carpet });
                        }
                    }
                }

                return _Categories;
            }
        } // Categories

            /// <summary>
            /// Ποιότητα
            /// </summary>
            public List<Qualities> Qualities
        {
            get
            {
                if (_Qualities == null)
                {
                    _Qualities = new List<Qualities>();

                    try
                    {
                        // Sorted by CODE as text after the whole table is loaded, like categories,
                        // shelves and services; collaborators, seasons, colors and sizes are
                        // returned unsorted.
                        _Qualities = db.Table<Qualities>().Select(s => s).ToList().OrderBy(x => x.CODE).ToList();
                    }
                    catch (Exception ex)
                    {
                        Helper.ErrorMessage(null, ex.Message, false);
                    }
                    finally
                    {
                        if (_Qualities.Count == 0)
                        {
                            _Qualities.Add(new Qualities() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "Αγνωστη", Sort = 0 });
                        }
                    }
                }

                return _Qualities;
            }
        } // Qualities

        /// <summary>
        /// Χρώμα 
        /// </summary>
        public List<Colors> Colors
        {
            get
            {
                if (_Colors == null)
                {
                    _Colors = new List<Colors>();

                    try
                    {
                        _Colors = db.Table<Colors>().Select(s => s).ToList();
                    }
                    catch (Exception ex)
                    {
                        Helper.ErrorMessage(null, ex.Message, false);
                    }
                    finally
                    {
                        if (_Colors.Count == 0)
                        {
                            // As with the other lookups, an empty or unreadable table yields one
                            // in-memory entry with code "000" and OID Guid.Empty.
                            _Colors.Add(new Colors() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "Αγνωστο", Sort = 0 });
                        }
                    }

                }

                return _Colors;
            }
        } // Colors

        /// <summary>
        /// Διαστάσεις
        /// </summary>
        public List<Sizes> Sizes
        {
            get
            {
                if (_Sizes == null)
                {
                    _Sizes = new List<Sizes>();

                    try
                    {
                        // No sorting is applied, so sizes appear in whatever order the table
                        // returns them.
                        _Sizes = db.Table<Sizes>().Select(s => s).ToList();

                    }
                    catch (Exception ex)
                    {
                        Helper.ErrorMessage(null, ex.Message, false);
                    }
                    finally
                    {
                        if (_Sizes.Count == 0)
                        {
                            _Sizes.Add(new Sizes() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "Αγνωστο", Sort = 0 });
                        }
                    }
                }

                return _Sizes;
            }
        } // Sizes

        /// <summary>
        /// Ράφια
        /// </summary>
        public List<Shelves> Shelves
        {
            get
            {
                if (_Shelves == null)
                {
                    _Shelves = new List<Shelves>();

                    try
                    {
                        _Shelves = db.Table<Shelves>().Select(s => s).ToList().OrderBy(x => x.CODE).ToList();
                    }
                    catch (Exception ex)
                    {
                        Helper.ErrorMessage(null, ex.Message, false);
                    }
                    finally
                    {
                        if (_Shelves.Count == 0)
                        {
                            // This fallback shelf uses "000" as its description as well as its
                            // code, so a shelf list shows "000" where the other lookups show a
                            // word.
                            _Shelves.Add(new Shelves() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "000", Sort = 0 });
                        }
                    }
                }


                return _Shelves;
            }
        } // Shelves

        /// <summary>
        /// Εργασίες .
        /// </summary>
        public List<Warehouse.Library.Data.Tables.Services> Services
        {
            get
            {
                if (_Services == null)
                {
                    // Here the empty list is created inside the try but before the query, so the
                    // finally block still has a list to count when opening the database or the
                    // query throws.
                    try { 
                    _Services = new List<Warehouse.Library.Data.Tables.Services>();
                    _Services = db.Table<Warehouse.Library.Data.Tables.Services>().Select(s => s).ToList().OrderBy(x => x.CODE).ToList();

                }
                catch (Exception ex)
                {
                    Helper.ErrorMessage("Φόρτωση πίνακα εργασιών .", ex.Message, false);
                }
                finally
                {
                    if (_Services.Count == 0)
                    {
                        // The fallback service carries ServiceType.Unknown and, like the others,
                        // is added only to the cached list.
                        _Services.Add(new Warehouse.Library.Data.Tables.Services() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "Αγνωστο", Sort = 0, ServiceType = ServiceType.Unknown });
                    }
                }


                }

                return _Services;
            }//get
        } // Services

        public List<ScannedCarpets> Carpets
        {
            get
            {
                // There is no cache: each read loads every carpet row, so every count and list
                // below costs a full table read. Carpets saved through InsertOrUpdateCarpet show
                // up on the next read.
                return db.Table<ScannedCarpets>().Select(c => c).ToList();
            }
        }

        #endregion


        /// <summary>
        /// Δημιουργία Βάσης Δεδομένων
        /// </summary>
        void CreateDatabase()
        {
            // Can run on every start: CreateTable leaves existing tables in place, and each
            // placeholder row is inserted only when no row with OID Guid.Empty exists yet.
            try
            {
                // Πίνακες στην Βάσει Δεδομένων 
                db.CreateTable<ScannedCarpets>();
                // The tables are created before the placeholder checks below because those checks
                // query them.
                db.CreateTable<Collaborators>();
                db.CreateTable<Seazons>();
                db.CreateTable<Categories>();
                db.CreateTable<Qualities>();
                db.CreateTable<Colors>();
                db.CreateTable<Sizes>();
                db.CreateTable<Shelves>();
                db.CreateTable<Warehouse.Library.Data.Tables.Services>();


                // FindObject returns null both when the row is missing and when its query fails,
                // so either case leads to an insert here.
                if (Helper.Is_null(FindObject(ScanItemSource.Collaborator, Guid.Empty))  )
                {
                    // This seeded row matches the in-memory fallback that the Collaborators getter
                    // adds: code "000", description "Αποθήκη", OID Guid.Empty.
                    Collaborators c = new Collaborators() { OID =Guid.Empty, CODE = "000", DESCRIPTION = "Αποθήκη", Sort = 0 };
                    db.Insert(c);
                }

                // The season lookup reads the cached list, whose in-memory default also has OID
                // Guid.Empty, so the table is queried directly here.
                if (object.Equals(db.Table<Seazons>().Where(s => s.OID == Guid.Empty).FirstOrDefault(), null))
                {
                    Seazons s = new Seazons() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "Αγνωστη", Sort = 0 };
                    db.Insert(s);
                    // Drop the cached list so it reloads with this row.
                    _Seazons = null;
                }

                if (Helper.Is_null(FindObject(ScanItemSource.Category, Guid.Empty)))
                {
                    Categories c = new Categories() { OID =Guid.Empty, CODE = "000", DESCRIPTION = "Αγνωστη", Sort = 0 };
                    db.Insert(c);
                }

                if (Helper.Is_null(FindObject(ScanItemSource.Quality, Guid.Empty)))
                {
                    Qualities q = new Qualities() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "Αγνωστη", Sort = 0 };
                    db.Insert(q);
                }

                if (Helper.Is_null(FindObject(ScanItemSource.Color, Guid.Empty)))
                {
                    Colors c = new Colors() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "Αγνωστο", Sort = 0 };
                    db.Insert(c);
                }

                if (Helper.Is_null(FindObject(ScanItemSource.Size, Guid.Empty)))
                {
                    Sizes s = new Sizes() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "Αγνωστο", Sort = 0 };
                    db.Insert(s);
                }

                if (Helper.Is_null(FindObject(ScanItemSource.Shelf, Guid.Empty)))
                {
                    Shelves s = new Shelves() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "Αγνωστη", Sort = 0 };
                    db.Insert(s);
                }

                // Services have no case in FindObject, so this check also queries the table
                // directly.
                if (object.Equals(db.Table<Warehouse.Library.Data.Tables.Services>().Where(s =>  s.OID == Guid.Empty).FirstOrDefault(), null))
                {
                    // The placeholder service's code is the current year as text, unlike the "000"
                    // codes of the other placeholders.
                    Warehouse.Library.Data.Tables.Services s = new Warehouse.Library.Data.Tables.Services() { OID = Guid.Empty, CODE= DateTime.Today.Year.ToString(), DESCRIPTION = "Αγνωστη", Sort = 0 ,ServiceType = ServiceType.Unknown};
                    db.Insert(s);
                }


            }
            catch (Exception ex)
            {
                // Failures are logged under the "Warehoust" tag, not the constructor's "Warehouse"
                // tag, so log filters need both; the error then goes on to the constructor or to
                // Open.
                Android.Util.Log.Debug("Warehoust", ex.Message);
                throw ex;
            }



        } // CreateDatabase

        #region "Recordsets Interface members"

        /// <summary>
        /// Καθαρισμός Βάσης Δεδομένων
        /// </summary>
        public bool Clean()
        {
            // Each Delete is its own statement, not one transaction; if one throws, the deletes
            // before it stay done and false is returned.
            try
            {
                // Carpet OIDs are long values; this matches every row whose OID is zero or above,
                // so rows with a negative OID are kept.
                db.Table<ScannedCarpets>().Delete(x => x.OID >= 0);
                // Each lookup table keeps its Guid.Empty placeholder row. The cached lists are not
                // touched here; RefreshTable or ResetConnection makes them reload.
                db.Table<Collaborators>().Delete(x => x.OID != Guid.Empty);
                db.Table<Seazons>().Delete(x => x.OID != Guid.Empty);
                db.Table<Categories>().Delete(x => x.OID != Guid.Empty);
                db.Table<Qualities>().Delete(x => x.OID != Guid.Empty);
                db.Table<Colors>().Delete(x => x.OID != Guid.Empty);
                db.Table<Sizes>().Delete(x => x.OID != Guid.Empty);
                db.Table<Shelves>().Delete(x => x.OID != Guid.Empty);
                db.Table<Warehouse.Library.Data.Tables.Services>().Delete(x => x.OID != Guid.Empty);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        } // Clean

        /// <summary>
        /// Επιστροφή Εγγραφής από τον πίνακα Scanned_Carpets
        /// </summary>
        /// <param name="ID">To $OID</param>
        /// <returns></returns>
        public ScannedCarpets FindCarpet(long ID, bool CreateIfNotExist = false)
        {
            ScannedCarpets carpet = null;
            // Looks up by the carpet's numeric OID; when nothing matches and CreateIfNotExist is
            // false, null is returned.
            carpet = db.Table<ScannedCarpets>().Where(c => c.OID == ID).FirstOrDefault();
            // A new carpet is built only when the lookup found nothing and CreateIfNotExist is
            // true.
            if (Helper.Is_null(carpet) & CreateIfNotExist)
            {
                // The new carpet is built in memory only and not inserted; it reaches the table
                // when passed to InsertOrUpdateCarpet. Every lookup reference points at a
                // Guid.Empty placeholder, sizes are zero, and every stage date is January 1 of the
                // current year.
                carpet = new ScannedCarpets()
                {
                    OID = ID,
                    Category = Guid.Empty,

                    Color = Guid.Empty,
                    Size = Guid.Empty,
                    Length = System.Convert.ToDecimal(0),
                    Width = System.Convert.ToDecimal(0),
                    Shelf = Guid.Empty,
                    InputMethod = (int)Tables.InputMethod.HandEntry,
                    Packed = new DateTime(DateTime.Now.Year, 1, 1),
                    Placed = new DateTime(DateTime.Now.Year, 1, 1),
                    TopBorderService = Guid.Empty,
                    BottomBorderService = Guid.Empty,
                    LeftBorderService = Guid.Empty,
                    RightBorderService = Guid.Empty,
                    MainService = Guid.Empty,
                    OtherServices = Guid.Empty,
                    CheckIn = new DateTime(DateTime.Now.Year, 1, 1),
                    CheckOut = new DateTime(DateTime.Now.Year, 1, 1),
                    DocuIn = 0,
                    Loaded = false,
                    Finalized = false,
                    InputUnit = 0,
                    Remark1 = "",
                    Remark2 = "",
                    RepairOut = new DateTime(DateTime.Now.Year, 1, 1),
                    RepairIn = new DateTime(DateTime.Now.Year, 1, 1),
                    Shaked = new DateTime(DateTime.Now.Year, 1, 1),
                    Washed = new DateTime(DateTime.Now.Year, 1, 1),
                    Spreaded = new DateTime(DateTime.Now.Year, 1, 1)
                };

            }

            return carpet;
        } // FindCarpet

        /// <summary>
        /// Επιστροφή στοιχείου Πίνακα
        /// </summary>
        /// <param name="Source">Ο πίνακας</param>
        /// <param name="OID">To OID</param>
        /// <returns></returns>
        public TableObject FindObject(ScanItemSource Source, Guid OID)
        {
            TableObject o = null;
            try
            {

            // The row is returned as the shared TableObject type, so callers use members such as
            // DESCRIPTION without knowing which table it came from.
            switch (Source)
            {

                case ScanItemSource.Collaborator:
                    o = db.Table<Collaborators>().Where(i => i.OID == OID).FirstOrDefault();
                    break;
                case ScanItemSource.Seazon:
                    // Seasons come from the cached list, not the table, so a season added to the
                    // table after the cache loaded is not found until the cache is cleared, and
                    // the in-memory fallback season with OID Guid.Empty can be returned here.
                    o = Seazons.Where(i => i.OID == OID).FirstOrDefault();
                    break;
                case ScanItemSource.Category:
                    o = db.Table<Categories>().Where(i => i.OID == OID).FirstOrDefault();
                    break;
                case ScanItemSource.Quality:
                    o = db.Table<Qualities>().Where(i => i.OID == OID).FirstOrDefault();
                    break;
                case ScanItemSource.Color:
                    o = db.Table<Colors>().Where(i => i.OID == OID).FirstOrDefault();
                    break;
                case ScanItemSource.Size:
                    o = db.Table<Sizes>().Where(i => i.OID == OID).FirstOrDefault();
                    break;
                case ScanItemSource.Shelf:
                    o = db.Table<Warehouse.Library.Data.Tables.Shelves>().Where(i => i.OID == OID).FirstOrDefault();
                    break;
                // Sources without a case here, services among them, give null.
                default:
                        break;
            }
            }
            catch (Exception)
            {
                // Any query error, including a failed open, becomes null, so callers cannot tell
                // an error from a missing row.
                return null;
            }


            return o;
        } // FindObject

        /// <summary>
        /// Επιστροφή στοιχείου Πίνακα
        /// </summary>
        /// <param name="Source">Ο πίνακας</param>
        /// <param name="Code">To Κωδικός</param>
        /// <returns></returns>
        public TableObject FindObject(ScanItemSource Source, string Code)
        {
            TableObject o = null;

            // Unlike the Guid overload there is no try here, so a failed query or open throws to
            // the caller, and seasons are read from the table and not the cache.
            switch (Source)
            {

                case ScanItemSource.Collaborator:
                    // Matches CODE by exact string equality in the SQL query; when several rows
                    // share a code, FirstOrDefault returns just one of them.
                    o = db.Table<Collaborators>().Where(collaborator => collaborator.CODE == Code).FirstOrDefault();
                    break;
                case ScanItemSource.Seazon:
                    o = db.Table<Seazons>().Where(seazon => seazon.CODE == Code).FirstOrDefault();
                    break;
                case ScanItemSource.Category:
                    o = db.Table<Categories>().Where(categorie => categorie.CODE == Code).FirstOrDefault();
                    break;
                case ScanItemSource.Quality:
                    o = db.Table<Qualities>().Where(quality => quality.CODE == Code).FirstOrDefault();
                    break;
                case ScanItemSource.Color:
                    o = db.Table<Colors>().Where(color => color.CODE == Code).FirstOrDefault();
                    break;
                case ScanItemSource.Size:
                    o = db.Table<Sizes>().Where(size => size.CODE == Code).FirstOrDefault();
                    break;
                case ScanItemSource.Shelf:
                    o = db.Table<Warehouse.Library.Data.Tables.Shelves>().Where(shelf => shelf.CODE == Code).FirstOrDefault();
                    break;
                default:
                    o = null;
                    break;
            }
          

            return o; 
        } // FindObject

        /// <summary>
        /// Επιστροφή Κωδικού - Περιγραφής αντικειμένου 
        /// </summary>
        /// <param name="Source">Ο πίνακας </param>
        /// <param name="OID"> Το OID</param>
        /// <returns></returns>
        public string FindObjectDescription(ScanItemSource Source, Guid OID)
        {
            string description = null;

            // Uses the Guid overload, so a season description comes from the cache and a service
            // OID always yields null.
            TableObject t = FindObject(Source, OID);

            if (!object.Equals(t, null))
            {
                description = t.DESCRIPTION;
            }

            return description;
        } // FindObjectDescription

        /// <summary>
        /// Εγγραφή ή Τροποποίηση εγγραφής
        /// </summary>
        /// <param name="Carpet"></param>
        /// <returns></returns>
        public bool InsertOrUpdateCarpet(ScannedCarpets Carpet)
        {
            bool saved = false;


            try
            {
                // The existing row is looked up by OID first, then a separate insert or update
                // follows; the two steps are not one transaction.
                if (object.Equals(db.Table<ScannedCarpets>().Where(c => c.OID == Carpet.OID).FirstOrDefault(), null))
                {
                    db.Insert(Carpet);
                }
                else
                {
                    db.Update(Carpet);
                }
                // Reached only when the insert or update returned without throwing.
                saved = true;
            }
            catch (Exception)
            {
                // The exception itself is dropped; only the false result tells the caller the save
                // failed.
                saved = false;
            }


            return saved;
        }
        #endregion

        #region "iDataHelper Interface members"
        /// <summary>
        /// Επαναφόρτωση Πίνακα 
        /// </summary>
        /// <param name="TableName">Ο πίνακας</param>
        public void RefreshTable(string TableName)
        {
            // Names must match exactly, including case. Unknown names leave the caches as they are.
            switch (TableName)
            {
                // Each case only clears a cache field; the reload happens on the next read of the
                // matching property.
                case "Seazons":
                    _Seazons = null;
                    break;
                case "Categories":
                    _Categories = null;
                    break;
                case "Qualities":
                    _Qualities = null;
                    break;
                case "Colors":
                    _Colors = null;
                    break;
                case "Sizes":
                    _Sizes = null;
                    break;
                case "Shelves":
                    _Shelves = null;
                    break;
                case "Services":
                    _Services = null;
                    break;
                case "Collaborators":
                    _Collaborators = null;
                    break;
                default:
                    break;
            }
        } // RefreshTable

        /// <summary>
        /// Κλείσιμο σύνδεσης με τον Server
        /// </summary>
        public void ResetConnection()
        {
            // Clears every cache, including the static seasons list shared by all instances, so
            // the next read of any lookup property reloads from the database.
            _Collaborators = null;
            _Seazons = null;
            _Categories = null;
            _Qualities = null;
            _Colors = null;
            _Sizes = null;
            _Shelves = null;
            _Services = null;

            // The field is nulled after closing so the next db access opens a fresh connection and
            // sets the flag back to true.
            if (!object.Equals(_db, null))
            {
                _db.Close();
                _db.Dispose();
                _db = null;
            }

            _IsConnectionValid = false;

        } // ResetConnection

        /// <summary>
        /// Έλεγχος Ενεργής Σύνδεσης
        /// </summary>
        /// <returns></returns>
        public bool IsConnectionValid()
        {
            // Reflects only the flag: true after a successful open, false after ResetConnection or
            // Close. Dispose alone leaves it as it was.
            return _IsConnectionValid;
        } // IsConnectionValid

        /// <summary>
        /// Εκτέλεσση Αποδέσμευση πόρων
        /// </summary>
        public void Dispose()
        {
            // An already closed connection is left as it is; a disposed one is not kept.
            if (!object.Equals(_db, null))
            {
                _db.Dispose();
                _db = null;
            }
        } // Dispose
         
        /// <summary>
        /// Εξαγωγή κομμάτια στο ράφι .
        /// </summary>
        /// <param name="Shelf"></param>
        /// <returns></returns>
        public int ShelfPieces(Guid Shelf)
        {
            // Counts carpets whose Shelf equals the given Guid; Guid.Empty counts carpets still on
            // the placeholder shelf, as FindCarpet builds them.
            return  Carpets.Where(c => c.Shelf == Shelf).Count();
        } // ShelfPieces

        /// <summary>
        /// Εισαγωγή κομμάτια στο ράφι
        /// </summary>
        /// <returns></returns>
        public int CheckedInPieces()
        {
            // The day range runs from 00:00:00 up to, not including, the next midnight.
            return Carpets.Where(c => c.CheckIn >= DateTime.Today && c.CheckIn < DateTime.Today.AddDays(1)).Count();
        } // CheckedInPieces

        /// <summary>
        /// Εξαγωγή κομμάτια 
        /// </summary>
        /// <returns></returns>
        public int CheckedOutPieces()
        {
            // Same day range as CheckedInPieces, taken from the device's local date, applied to
            // the CheckOut column.
            return Carpets.Where(c => c.CheckOut >= DateTime.Today && c.CheckOut < DateTime.Today.AddDays(1)).Count();
        }// CheckedOutPieces

        /// <summary>
        /// Αποστολή
        /// </summary>
        /// <returns></returns>
        public  int RepairOutPieces()
        {
            // The filter runs in memory on the loaded list, so DateTime.Today is read again for
            // each row; a count that runs across midnight can mix both days' bounds.
            return Carpets.Where(c => c.RepairOut >= DateTime.Today && c.RepairOut < DateTime.Today.AddDays(1)).Count();
        } // RepairOutPieces                             

        /// <summary>
        /// Επιστροφή
        /// </summary>
        /// <returns></returns>
        public int RepairInPieces()
        {
            // Counts RepairIn stamps inside today; CheckedPieces("RepairIn") gives the same
            // number.
            return Carpets.Where(c => c.RepairIn >= DateTime.Today && c.RepairIn < DateTime.Today.AddDays(1)).Count();
        } // RepairInPieces

        /// <summary>
        /// Αντικείμενα στο Ράφι
        /// </summary>
        /// <param name="Shelf">Το ράφι.</param>
        /// <returns></returns>
        public List<ScannedCarpets> ItemsOnShelf(Guid Shelf)
        {
            // Filters by shelf, then sorts by Placed with the most recently placed carpet first.
            return Carpets.Where(c => c.Shelf == Shelf).ToList().OrderByDescending(x => x.Placed).ToList();
        }

        /// <summary>
        /// Επιστροφή Πλάκες πακεταρισμένες σήμερα.
        /// </summary>
        /// <returns></returns>
        public List<ScannedCarpets> PackedToday()
        {
            // Filters on the Packed date but orders by Placed, newest first.
            return Carpets.Where(c => c.Packed >= DateTime.Today && c.Packed < DateTime.Today.AddDays(1)).ToList().OrderByDescending(x => x.Placed).ToList();
        } // PackedToday
             
        /// <summary>
        /// Επιστροφή Κομμάτια που έχουν εισαχθεί σήμερα .
        /// </summary>
        /// <returns></returns>
        public List<ScannedCarpets> CheckedToday(string Column)
        {
            // Column is the carpet's stage column (CheckIn, RepairOut, ...) and must match exactly. An
            // unknown name returns an empty list, not null.
            switch (Column)
            {
                // Each case filters one stage column to today and orders by that same column,
                // newest first; the bounds match CheckedInPieces.
                case "CheckIn":
                    return Carpets.Where(c => c.CheckIn >= DateTime.Today && c.CheckIn < DateTime.Today.AddDays(1)).ToList().OrderByDescending(x => x.CheckIn).ToList();

                case "CheckOut":
                    return Carpets.Where(c => c.CheckOut >= DateTime.Today && c.CheckOut < DateTime.Today.AddDays(1)).ToList().OrderByDescending(x => x.CheckOut).ToList();

                case "RepairIn":
                    return Carpets.Where(c => c.RepairIn >= DateTime.Today && c.RepairIn < DateTime.Today.AddDays(1)).ToList().OrderByDescending(x => x.RepairIn).ToList();

                case "RepairOut":
                    return Carpets.Where(c => c.RepairOut >= DateTime.Today && c.RepairOut < DateTime.Today.AddDays(1)).ToList().OrderByDescending(x => x.RepairOut).ToList();

                case "Shaked":
                    return Carpets.Where(c => c.Shaked >= DateTime.Today && c.Shaked < DateTime.Today.AddDays(1)).ToList().OrderByDescending(x => x.Shaked).ToList();

                case "Washed":
                    return Carpets.Where(c => c.Washed >= DateTime.Today && c.Washed < DateTime.Today.AddDays(1)).ToList().OrderByDescending(x => x.Washed).ToList();

                case "Spreaded":
                    return Carpets.Where(c => c.Spreaded >= DateTime.Today && c.Spreaded < DateTime.Today.AddDays(1)).ToList().OrderByDescending(x => x.Spreaded).ToList();

                default:
                    return new List<ScannedCarpets>();
            }

        } // CheckedToday

        /// <summary>
        /// Επιστροφή των κομμάτια που έχουν εισαχθεί σήμερα .
        /// </summary>
        /// <returns></returns>
        public int CheckedPieces(string Column)
        {
            // Counts the list CheckedToday builds, so an unknown column gives 0, and "CheckIn"
            // gives the same number as CheckedInPieces.
            return CheckedToday(Column).Count();
        } // CheckedPieces
                                          
        /// <summary>
        /// Άνοιγμα της βάσης δεδομένων
        /// </summary>
        /// <returns></returns>
        public async Task Open()
        {
            try
            {
                // CreateDatabase runs on a worker thread. If opening fails, db posts its dialog to
                // the UI thread.
                await Task.Run(() =>
                {
                    // Because db opens lazily, running CreateDatabase after Close or
                    // ResetConnection opens a new connection and rechecks the tables and
                    // placeholders.
                    CreateDatabase();
                }
                 );
            }
            catch (Exception ex)
            {
                // An error thrown on the worker thread surfaces here through await and goes on to
                // the caller of Open.
                throw ex;
            }
        } // Open
                 
        /// <summary>
        /// Κλείσιμο βάσης δεδομένων
        /// </summary>
        /// /// <returns></returns>
        public  async Task Close()
        {
            try
            {
                await Task.Run(() =>
                {
                    // Dispose closes the connection, and does not reopen one already closed.
                    Dispose();
                    // The flag is cleared only after Dispose returns, so a caller awaiting Close
                    // then sees IsConnectionValid return false.
                    _IsConnectionValid = false;
                }
                 );
            }
            catch (Exception ex)
            {
                throw ex;
            }

        } // Close


        /// <summary>
        /// Μέθοδος για επεξεργασία...
        /// </summary>
        void DoWork()
        {
        } // DoWork
         
        /// <summary>
        /// Παραστατικό Παραλαβής.
        /// </summary>
        /// <param name="Document"></param>
        /// <returns></returns>
        public List<ScannedCarpets> DocumentCarpets(int Document)
        {
            // Carpets whose DocuIn equals the given document number, highest OID first; 0 matches
            // carpets built by FindCarpet and saved without a document.
            return Carpets.Where(c => c.DocuIn == Document).ToList().OrderByDescending(x => x.OID).ToList();
        } // DocumentCarpets
        #endregion

        public List<string> Label(long OID)
        {
            // The local store builds no label lines and returns an empty list for any OID.
            return new List<string>();
        }

        public bool ParentDataMissing(long ID)
        {
            // The local store reports no missing parent data for any ID.
            return false;
        }

        /// <summary>
        /// Φορτώσεις: υπάρχουν μόνο στον Server.
        /// </summary>
        public List<Shipments> Shipments
        {
            // A new empty list is returned on every read, so adding to it changes nothing stored.
            get { return new List<Shipments>(); }
        }

        public ID GetIdFromResult(Result Result)
        {
            // The scanned text must be a whole number within long range: Convert.ToInt64 throws
            // for letters or overflow and turns a null text into 0. The parts SplitCode returns
            // are copied field by field into a new ID.
            CodeParts parts = SplitCode(System.Convert.ToInt64(Result.Text));
            return new ID() { Seazon = parts.Seazon, Collaborator = parts.Collaborator, Code = parts.Code };
        }

        public bool ExportNow(long OID, Guid Shelf)
        {
            // Nothing is exported from the local store; the result is false for any carpet and
            // shelf.
            return false;
        }

        public List<string> PackedDayRelatedShelves(DateTime Packed)
        {
            // Returns an empty list whatever the date passed in.
            return new List<string>();
        }

        public DateTime EmptyDate()
        {



            // Returns a new fixed DateTime on each call; it is not the January 1 default that
            // FindCarpet gives new carpets.
            return new DateTime(1900, 1, 1);
        }
    }
    
}
