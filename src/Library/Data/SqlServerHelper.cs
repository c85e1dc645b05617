using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Warehouse.Library.Data.Tables;

namespace Warehouse.Library.Data
{
    /// <summary>
    /// Βάση Δεδομένων της εταιρείας στον SQL Server (εργασία σε σύνδεση). Κάθε ερώτημα ανοίγει
    /// δική του σύνδεση από τη δεξαμενή συνδέσεων· οι τιμές δίνονται πάντα ως παράμετροι.
    /// </summary>
    public class SqlServerHelper : GeneralHelper, iDataHelper
    {
        /// <summary>
        /// Έλεγχος Κατάστασης σύνδεσης
        /// </summary>
        protected bool _IsConnectionValid;

        List<Collaborators> _Collaborators = null;
        List<Seazons> _Seazons = null;
        List<Categories> _Categories = null;
        List<Qualities> _Qualities = null;
        List<Colors> _Colors = null;
        List<Sizes> _Sizes = null;
        List<Shelves> _Shelves = null;
        List<Warehouse.Library.Data.Tables.Services> _Services = null;

        /// <summary>
        /// Στήλες του πίνακα ScannedCarpets: οι ιδιότητες της κλάσης που γράφονται.
        /// </summary>
        static readonly PropertyInfo[] CarpetColumns = typeof(ScannedCarpets).GetProperties().Where(p => p.CanWrite).ToArray();

        /// <summary>
        /// Στήλες ημερομηνίας των σταδίων (TimeStamp δίνει CheckIn, Shaked, Washed, Spreaded,
        /// RepairOut, RepairIn, CheckOut). Μόνο αυτά τα ονόματα μπαίνουν στο κείμενο των ερωτημάτων.
        /// </summary>
        static readonly string[] DateColumns = { "Packed", "Placed", "CheckIn", "CheckOut", "RepairOut", "RepairIn", "Shaked", "Washed", "Spreaded" };

        #region "Properties"

        /// <summary>
        /// This helper always reports a SQL Server connection.
        /// </summary>
        public ConnectionType ConnectionType { get { return ConnectionType.SqlServer; } }

        /// <summary>
        /// Constractor Κλάσης: δεν συνδέεται· η σύνδεση ελέγχεται με Open.
        /// </summary>
        public SqlServerHelper() : base()
        {
        } // Constractor

        /// <summary>
        /// Connection string του SQL Server από τις ρυθμίσεις (Server, Database, User, Password).
        /// </summary>
        public string ConnectionString
        {
            get
            {
                var builder = new DbConnectionStringBuilder();
                builder["Data Source"] = Settings.Server;
                builder["Initial Catalog"] = Settings.Database;
                builder["User ID"] = Settings.User;
                builder["Password"] = Settings.Password;
                return builder.ConnectionString;
            }
        } // ConnectionString

        /// <summary>
        /// Συνεργάτες
        /// </summary>
        public List<Collaborators> Collaborators
        {
            get
            {
                if (_Collaborators == null)
                    _Collaborators = Table(null, "Collaborators", new Collaborators() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "Αποθήκη", Sort = 0 });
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
                if (_Seazons == null)
                    _Seazons = Table(null, "Seazons", new Seazons() { OID = Guid.Empty, CODE = DateTime.Now.Year.ToString(), DESCRIPTION = DateTime.Now.Year.ToString(), Sort = 0 });
                return _Seazons;
            }
        } // Seazons

        /// <summary>
        /// Είδος (ταξινόμηση κατά κωδικό)
        /// </summary>
        public List<Categories> Categories
        {
            get
            {
                if (_Categories == null)
                    _Categories = Table(null, "Categories", new Categories() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "Αγνωστη", Sort = 0, CategoryType = CategoryType.Carpet }).OrderBy(x => x.CODE).ToList();
                return _Categories;
            }
        } // Categories

        /// <summary>
        /// Ποιότητα (ταξινόμηση κατά κωδικό)
        /// </summary>
        public List<Qualities> Qualities
        {
            get
            {
                if (_Qualities == null)
                    _Qualities = Table(null, "Qualities", new Qualities() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "Αγνωστη", Sort = 0 }).OrderBy(x => x.CODE).ToList();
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
                    _Colors = Table(null, "Colors", new Colors() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "Αγνωστο", Sort = 0 });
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
                    _Sizes = Table(null, "Sizes", new Sizes() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "Αγνωστο", Sort = 0 });
                return _Sizes;
            }
        } // Sizes

        /// <summary>
        /// Ράφια (ταξινόμηση κατά κωδικό)
        /// </summary>
        public List<Shelves> Shelves
        {
            get
            {
                if (_Shelves == null)
                    _Shelves = Table(null, "Shelves", new Shelves() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "000", Sort = 0 }).OrderBy(x => x.CODE).ToList();
                return _Shelves;
            }
        } // Shelves

        /// <summary>
        /// Εργασίες (ταξινόμηση κατά κωδικό)
        /// </summary>
        public List<Warehouse.Library.Data.Tables.Services> Services
        {
            get
            {
                if (_Services == null)
                    _Services = Table("Φόρτωση πίνακα εργασιών .", "Services", new Warehouse.Library.Data.Tables.Services() { OID = Guid.Empty, CODE = "000", DESCRIPTION = "Αγνωστο", Sort = 0, ServiceType = ServiceType.Unknown }).OrderBy(x => x.CODE).ToList();
                return _Services;
            }
        } // Services

        /// <summary>
        /// Φορτώσεις της χρονιάς, νεότερες πρώτες: ημέρα, δρομολόγιο και πλήθος ειδών.
        /// </summary>
        public List<Warehouse.Library.Data.Tables.Shipments> Shipments
        {
            get
            {
                var list = new List<Warehouse.Library.Data.Tables.Shipments>();
                try
                {
                    list = Query("select s.OID, s.Day, coalesce(r.DESCRIPTION, '') as Route, count(i.Carpet) as Items " +
                                 "from Shipments s left join Routes r on r.OID = s.Route left join ShipmentCarpets i on i.Shipment = s.OID " +
                                 "where s.Day >= @From group by s.OID, s.Day, r.DESCRIPTION order by s.Day desc, r.DESCRIPTION",
                                 Read<Warehouse.Library.Data.Tables.Shipments>,
                                 new SqlParameter("From", new DateTime(DateTime.Today.Year, 1, 1)));
                }
                catch (Exception ex)
                {
                    Helper.ErrorMessage("Αναζήτηση φορτώσεων", ex.Message, false);
                }
                return list;
            }
        } // Shipments

        /// <summary>
        /// Όλα τα είδη του πίνακα (χωρίς cache).
        /// </summary>
        public List<ScannedCarpets> Carpets
        {
            get { return Query("select * from ScannedCarpets", Read<ScannedCarpets>); }
        } // Carpets

        #endregion

        #region "Server access"

        /// <summary>
        /// Ανοιχτή σύνδεση με τον Server
        /// </summary>
        SqlConnection Connect()
        {
            SqlConnection con = new SqlConnection(ConnectionString);
            try
            {
                con.Open();
            }
            catch
            {
                con.Dispose();
                throw;
            }
            return con;
        } // Connect

        /// <summary>
        /// Εκτέλεση ερωτήματος· μία εγγραφή της λίστας ανά γραμμή.
        /// </summary>
        List<T> Query<T>(string Sql, Func<SqlDataReader, T> Row, params SqlParameter[] Parameters)
        {
            var list = new List<T>();
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(Sql, con);
                foreach (SqlParameter p in Parameters) cmd.Parameters.Add(p);
                using (SqlDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read()) list.Add(Row(rdr));
                }
            }
            return list;
        } // Query

        /// <summary>
        /// Εκτέλεση εντολής· επιστρέφει το πλήθος των εγγραφών που άλλαξαν ή την πρώτη τιμή.
        /// </summary>
        object Execute(string Sql, bool Scalar, params SqlParameter[] Parameters)
        {
            using (SqlConnection con = Connect())
            {
                SqlCommand cmd = new SqlCommand(Sql, con);
                foreach (SqlParameter p in Parameters) cmd.Parameters.Add(p);
                return Scalar ? cmd.ExecuteScalar() : cmd.ExecuteNonQuery();
            }
        } // Execute

        /// <summary>
        /// Μία γραμμή σε αντικείμενο: κάθε στήλη στην ιδιότητα με το ίδιο όνομα (χωρίς διάκριση
        /// πεζών-κεφαλαίων). Το χρησιμοποιεί και η NewPicking για τα είδη του δρομολογίου.
        /// </summary>
        public static T Read<T>(SqlDataReader rdr) where T : new()
        {
            T o = new T();
            for (int i = 0; i < rdr.FieldCount; i++)
            {
                PropertyInfo p = typeof(T).GetProperty(rdr.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (p == null || !p.CanWrite || rdr.IsDBNull(i))
                    continue;
                object value = rdr[i];
                Type type = p.PropertyType;
                if (type.IsEnum)
                    value = Enum.ToObject(type, Convert.ToInt32(value));
                else if (type != typeof(Guid))
                    value = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                p.SetValue(o, value);
            }
            return o;
        } // Read

        /// <summary>
        /// Φόρτωση πίνακα αναζήτησης· σε σφάλμα ή άδειο πίνακα μένει η εγγραφή Guid.Empty της μνήμης.
        /// </summary>
        List<T> Table<T>(string Title, string TableName, T Fallback) where T : TableObject, new()
        {
            List<T> list = new List<T>();
            try
            {
                list = Query("select * from " + TableName, Read<T>);
            }
            catch (Exception ex)
            {
                Helper.ErrorMessage(Title, ex.Message, false);
            }
            finally
            {
                if (list.Count == 0)
                    list.Add(Fallback);
            }
            return list;
        } // Table

        /// <summary>
        /// Αναζήτηση εγγραφής πίνακα με μία στήλη (OID ή CODE).
        /// </summary>
        TableObject Find(ScanItemSource Source, string Column, object Value)
        {
            string sql = "select * from {0} where " + Column + " = @Value";
            SqlParameter p = new SqlParameter("Value", Value);
            switch (Source)
            {
                case ScanItemSource.Collaborator:
                    return Query(string.Format(sql, "Collaborators"), Read<Collaborators>, p).FirstOrDefault();
                case ScanItemSource.Seazon:
                    return Query(string.Format(sql, "Seazons"), Read<Seazons>, p).FirstOrDefault();
                case ScanItemSource.Category:
                    return Query(string.Format(sql, "Categories"), Read<Categories>, p).FirstOrDefault();
                case ScanItemSource.Quality:
                    return Query(string.Format(sql, "Qualities"), Read<Qualities>, p).FirstOrDefault();
                case ScanItemSource.Color:
                    return Query(string.Format(sql, "Colors"), Read<Colors>, p).FirstOrDefault();
                case ScanItemSource.Size:
                    return Query(string.Format(sql, "Sizes"), Read<Sizes>, p).FirstOrDefault();
                case ScanItemSource.Shelf:
                    return Query(string.Format(sql, "Shelves"), Read<Shelves>, p).FirstOrDefault();
                default:
                    return null;
            }
        } // Find

        /// <summary>
        /// Όριο ημέρας: [00:00 της ημέρας, 00:00 της επόμενης).
        /// </summary>
        static SqlParameter[] Day(DateTime Day)
        {
            return new SqlParameter[] { new SqlParameter("From", Day.Date), new SqlParameter("To", Day.Date.AddDays(1)) };
        } // Day

        /// <summary>
        /// Το όνομα της στήλης σταδίου όπως είναι στον πίνακα, ή null για άγνωστο όνομα.
        /// </summary>
        static string DateColumn(string Column)
        {
            return DateColumns.FirstOrDefault(c => string.Equals(c, Column, StringComparison.OrdinalIgnoreCase));
        } // DateColumn

        #endregion

        #region "Recordsets Interface members"

        /// <summary>
        /// Επιστροφή Εγγραφής από τον πίνακα ScannedCarpets
        /// </summary>
        /// <param name="ID">To OID</param>
        /// <param name="CreateIfNotExist">Νέο είδος (δεν αποθηκεύεται) όταν δεν υπάρχει</param>
        public ScannedCarpets FindCarpet(long ID, bool CreateIfNotExist = false)
        {
            ScannedCarpets carpet = Query("select * from ScannedCarpets where OID = @OID", Read<ScannedCarpets>, new SqlParameter("OID", ID)).FirstOrDefault();
            if (Helper.Is_null(carpet) && CreateIfNotExist)
            {
                // Όπως στην τοπική βάση: νέο είδος με ημερομηνίες την 1η Ιανουαρίου της χρονιάς·
                // αποθηκεύεται με InsertOrUpdateCarpet.
                DateTime yearStart = new DateTime(DateTime.Now.Year, 1, 1);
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
                    Packed = yearStart,
                    Placed = yearStart,
                    TopBorderService = Guid.Empty,
                    BottomBorderService = Guid.Empty,
                    LeftBorderService = Guid.Empty,
                    RightBorderService = Guid.Empty,
                    MainService = Guid.Empty,
                    OtherServices = Guid.Empty,
                    CheckIn = yearStart,
                    CheckOut = yearStart,
                    DocuIn = 0,
                    Loaded = false,
                    Finalized = false,
                    InputUnit = 0,
                    Remark1 = "",
                    Remark2 = "",
                    RepairOut = yearStart,
                    RepairIn = yearStart,
                    Shaked = yearStart,
                    Washed = yearStart,
                    Spreaded = yearStart
                };
            }
            return carpet;
        } // FindCarpet

        /// <summary>
        /// Επιστροφή στοιχείου Πίνακα
        /// </summary>
        /// <param name="Source">Ο πίνακας</param>
        /// <param name="OID">To OID</param>
        public TableObject FindObject(ScanItemSource Source, Guid OID)
        {
            try
            {
                // Οι σεζόν από τη λίστα, όπως στην τοπική βάση (με την εγγραφή Guid.Empty της μνήμης).
                if (Source == ScanItemSource.Seazon)
                    return Seazons.Where(i => i.OID == OID).FirstOrDefault();
                return Find(Source, "OID", OID);
            }
            catch (Exception)
            {
                return null;
            }
        } // FindObject

        /// <summary>
        /// Επιστροφή στοιχείου Πίνακα
        /// </summary>
        /// <param name="Source">Ο πίνακας</param>
        /// <param name="Code">To Κωδικός</param>
        public TableObject FindObject(ScanItemSource Source, string Code)
        {
            return Find(Source, "CODE", Code);
        } // FindObject

        /// <summary>
        /// Επιστροφή Περιγραφής αντικειμένου (null όταν δεν βρεθεί)
        /// </summary>
        public string FindObjectDescription(ScanItemSource Source, Guid OID)
        {
            TableObject t = FindObject(Source, OID);
            return Helper.Is_null(t) ? null : t.DESCRIPTION;
        } // FindObjectDescription

        /// <summary>
        /// Εγγραφή ή Τροποποίηση εγγραφής (όλες οι στήλες του είδους)
        /// </summary>
        public bool InsertOrUpdateCarpet(ScannedCarpets Carpet)
        {
            try
            {
                bool exists = Convert.ToInt32(Execute("select count(*) from ScannedCarpets where OID = @OID", true, new SqlParameter("OID", Carpet.OID))) > 0;
                string[] names = CarpetColumns.Select(c => c.Name).ToArray();
                string sql = exists
                    ? "update ScannedCarpets set " + string.Join(", ", names.Where(n => n != "OID").Select(n => n + " = @" + n)) + " where OID = @OID"
                    : "insert into ScannedCarpets (" + string.Join(", ", names) + ") values (" + string.Join(", ", names.Select(n => "@" + n)) + ")";
                // Τα κενά κείμενα γράφονται ως "" (οι στήλες δεν δέχονται NULL).
                SqlParameter[] values = CarpetColumns.Select(c => new SqlParameter(c.Name, c.GetValue(Carpet) ?? (c.PropertyType == typeof(string) ? (object)"" : DBNull.Value))).ToArray();
                return Convert.ToInt32(Execute(sql, false, values)) == 1;
            }
            catch (Exception)
            {
                return false;
            }
        } // InsertOrUpdateCarpet

        #endregion

        #region "iDataHelper Interface members"

        /// <summary>
        /// Κλείσιμο σύνδεσης με τον Server: οι λίστες ξαναδιαβάζονται στην επόμενη χρήση.
        /// </summary>
        public void ResetConnection()
        {
            _Collaborators = null;
            _Seazons = null;
            _Categories = null;
            _Qualities = null;
            _Colors = null;
            _Sizes = null;
            _Shelves = null;
            _Services = null;
            _IsConnectionValid = false;
        } // ResetConnection

        /// <summary>
        /// Έλεγχος Ενεργής Σύνδεσης (αληθές μετά από επιτυχές Open)
        /// </summary>
        public bool IsConnectionValid()
        {
            return _IsConnectionValid;
        } // IsConnectionValid

        /// <summary>
        /// Εκτέλεσση Αποδέσμευση πόρων
        /// </summary>
        public void Dispose()
        {
            ResetConnection();
        } // Dispose

        /// <summary>
        /// Κομμάτια στο ράφι
        /// </summary>
        public int ShelfPieces(Guid Shelf)
        {
            return Convert.ToInt32(Execute("select count(*) from ScannedCarpets where Shelf = @Shelf", true, new SqlParameter("Shelf", Shelf)));
        } // ShelfPieces

        /// <summary>
        /// Αντικείμενα στο Ράφι, νεότερη τοποθέτηση πρώτη
        /// </summary>
        public List<ScannedCarpets> ItemsOnShelf(Guid Shelf)
        {
            return Query("select * from ScannedCarpets where Shelf = @Shelf order by Placed desc", Read<ScannedCarpets>, new SqlParameter("Shelf", Shelf));
        } // ItemsOnShelf

        /// <summary>
        /// Επιστροφή Πλάκες πακεταρισμένες σήμερα (ταξινόμηση κατά τοποθέτηση).
        /// </summary>
        public List<ScannedCarpets> PackedToday()
        {
            return Query("select * from ScannedCarpets where Packed >= @From and Packed < @To order by Placed desc", Read<ScannedCarpets>, Day(DateTime.Today));
        } // PackedToday

        /// <summary>
        /// Επιστροφή Κομμάτια του σταδίου (στήλη ημερομηνίας) σήμερα, νεότερα πρώτα· άγνωστη
        /// στήλη δίνει άδεια λίστα.
        /// </summary>
        public List<ScannedCarpets> CheckedToday(string Column)
        {
            string column = DateColumn(Column);
            if (column == null)
                return new List<ScannedCarpets>();
            return Query(string.Format("select * from ScannedCarpets where {0} >= @From and {0} < @To order by {0} desc", column), Read<ScannedCarpets>, Day(DateTime.Today));
        } // CheckedToday

        /// <summary>
        /// Πλήθος κομματιών του σταδίου σήμερα.
        /// </summary>
        public int CheckedPieces(string Column)
        {
            string column = DateColumn(Column);
            if (column == null)
                return 0;
            return Convert.ToInt32(Execute(string.Format("select count(*) from ScannedCarpets where {0} >= @From and {0} < @To", column), true, Day(DateTime.Today)));
        } // CheckedPieces

        /// <summary>
        /// Παραστατικό Παραλαβής: τα είδη του δελτίου, μεγαλύτερος κωδικός πρώτος.
        /// </summary>
        public List<ScannedCarpets> DocumentCarpets(int Document)
        {
            return Query("select * from ScannedCarpets where DocuIn = @Document order by OID desc", Read<ScannedCarpets>, new SqlParameter("Document", Document));
        } // DocumentCarpets

        /// <summary>
        /// Άνοιγμα σύνδεσης με τον Server. Σε αποτυχία η εργασία αποτυγχάνει με το μήνυμα του
        /// Server (t.Exception.InnerException.Message). Όλη η δουλειά γίνεται εκτός του νήματος
        /// του καλούντος, ώστε και το Open().Wait() στο κύριο νήμα να μην κολλάει.
        /// </summary>
        public async Task Open()
        {
            _IsConnectionValid = false;
            string connectionString = ConnectionString;
            await Task.Run(() =>
            {
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    con.Open();
                }
                ResetConnection();
                _IsConnectionValid = true;
            }).ConfigureAwait(false);
        } // Open

        /// <summary>
        /// Κλείσιμο σύνδεσης: οι συνδέσεις της δεξαμενής κλείνουν.
        /// </summary>
        public async Task Close()
        {
            string connectionString = ConnectionString;
            await Task.Run(() =>
            {
                using (SqlConnection con = new SqlConnection(connectionString))
                {
                    SqlConnection.ClearPool(con);
                }
            }).ConfigureAwait(false);
        } // Close

        /// <summary>
        /// Κωδικός σάρωσης σε σεζόν, συνεργάτη και αριθμό είδους, όπως το SplitCode.
        /// </summary>
        public ID GetIdFromResult(Result Result)
        {
            CodeParts parts = SplitCode(System.Convert.ToInt64(Result.Text));
            return new ID() { Seazon = parts.Seazon, Collaborator = parts.Collaborator, Code = parts.Code };
        } // GetIdFromResult

        /// <summary>
        /// Φόρτωση είδους στο φορτηγό: ώρα εξαγωγής (CheckOut) τώρα, φορτωμένο, και εγγραφή του
        /// ραφιού από όπου έφυγε στον πίνακα Dispatches. Αληθές όταν το είδος υπάρχει.
        /// </summary>
        public bool ExportNow(long OID, Guid Shelf)
        {
            try
            {
                int rows = Convert.ToInt32(Execute(
                    "update ScannedCarpets set CheckOut = getdate(), Loaded = @Loaded, Updated = getdate() where OID = @OID; " +
                    "insert into Dispatches (Carpet, Shelf, Day) select OID, @Shelf, CheckOut from ScannedCarpets where OID = @OID",
                    false, new SqlParameter("OID", OID), new SqlParameter("Shelf", Shelf), new SqlParameter("Loaded", true)));
                return rows > 0;
            }
            catch (Exception ex)
            {
                Helper.ErrorMessage("Φόρτωση είδους", ex.Message, false);
                return false;
            }
        } // ExportNow

        /// <summary>
        /// Τα ράφια (κωδικοί) των ειδών που πακεταρίστηκαν την ίδια ημέρα.
        /// </summary>
        public List<string> PackedDayRelatedShelves(DateTime Packed)
        {
            try
            {
                SqlParameter[] day = Day(Packed);
                return Query("select distinct s.CODE from ScannedCarpets c join Shelves s on s.OID = c.Shelf " +
                             "where c.Packed >= @From and c.Packed < @To and c.Shelf <> @Empty order by s.CODE",
                             r => Convert.ToString(r[0]), day[0], day[1], new SqlParameter("Empty", Guid.Empty));
            }
            catch (Exception ex)
            {
                Helper.ErrorMessage("Πληροφορίες είδους", ex.Message, false);
                return new List<string>();
            }
        } // PackedDayRelatedShelves

        /// <summary>
        /// Ετικέτες του είδους για τον εκτυπωτή (μορφή του NewPacking.PrintLabel): πεδία με ';',
        /// το πρώτο παραλείπεται, "1:κείμενο:x:y:μέγεθος" κείμενο, "2:x1:y1:x2:y2" γραμμή.
        /// Πελάτης, κωδικός, είδος, διαστάσεις, ράφι, δρομολόγιο, εργασία, δελτίο.
        /// </summary>
        public List<string> Label(long OID)
        {
            List<string> labels = new List<string>();
            ScannedCarpets carpet = FindCarpet(OID);
            if (Helper.Is_null(carpet))
                return labels;

            string[] customer = Query("select cu.DESCRIPTION, cu.Address, cu.Phone from OrderItems o join Customers cu on cu.OID = o.Customer where o.OID = @OID",
                                      r => new string[] { Convert.ToString(r[0]), Convert.ToString(r[1]), Convert.ToString(r[2]) },
                                      new SqlParameter("OID", OID)).FirstOrDefault() ?? new string[] { "", "", "" };
            string route = Query("select r.DESCRIPTION from ShipmentCarpets i join Shipments s on s.OID = i.Shipment join Routes r on r.OID = s.Route where i.Carpet = @OID order by s.Day desc",
                                 r => Convert.ToString(r[0]), new SqlParameter("OID", OID)).FirstOrDefault() ?? "";

            string category = Describe(Categories.Where(c => c.OID == carpet.Category).FirstOrDefault());
            string color = Describe(Colors.Where(c => c.OID == carpet.Color).FirstOrDefault());
            string service = Describe(Services.Where(s => s.OID == carpet.MainService).FirstOrDefault());
            Shelves shelf = Shelves.Where(s => s.OID == carpet.Shelf).FirstOrDefault();

            var fields = new List<string>() { "L" + carpet.OID };
            Action<string, int, int> text = (t, y, size) =>
            {
                t = (t ?? "").Replace(':', ' ').Replace(';', ' ').Replace('\r', ' ').Replace('\n', ' ').Trim();
                if (t.Length > 0) fields.Add(string.Format("1:{0}:20:{1}:{2}", t, y, size));
            };
            text(customer[0], 20, 3);
            text((customer[1] + " " + customer[2]).Trim(), 60, 2);
            fields.Add("2:20:95:790:99");
            text(carpet.OID.ToString(), 110, 4);
            text((category + " " + color).Trim(), 170, 3);
            text(string.Format("{0} x {1} = {2} m2", carpet.LengthToMeters, carpet.WidthToMeters, carpet.Quantity), 210, 3);
            text(string.Format("Ράφι {0}   {1}", Helper.Is_null(shelf) || shelf.OID == Guid.Empty ? "-" : shelf.CODE, route).Trim(), 250, 3);
            text(service, 290, 2);
            text(string.Format("Δελτίο {0}   {1:dd/MM/yyyy}", carpet.DocuIn, carpet.Packed), 330, 2);
            labels.Add(string.Join(";", fields));
            return labels;
        } // Label

        static string Describe(TableObject o)
        {
            return Helper.Is_null(o) || o.OID == Guid.Empty ? "" : o.DESCRIPTION;
        } // Describe

        /// <summary>
        /// Αληθές όταν και η εγγραφή παραγγελίας του είδους (OrderItems, ίδιο OID) λείπει ή δεν
        /// έχει είδος ή διαστάσεις, οπότε τα ελλιπή στοιχεία δεν συμπληρώνονται από εκεί.
        /// </summary>
        public bool ParentDataMissing(long ID)
        {
            try
            {
                return Convert.ToInt32(Execute("select count(*) from OrderItems where OID = @OID and Category <> @Empty and Length * Width > 0", true,
                                               new SqlParameter("OID", ID), new SqlParameter("Empty", Guid.Empty))) == 0;
            }
            catch (Exception)
            {
                return false;
            }
        } // ParentDataMissing

        /// <summary>
        /// Η κενή ημερομηνία του Server: 1 Ιανουαρίου 1900 (η μηδενική ημερομηνία του SQL Server).
        /// </summary>
        public DateTime EmptyDate()
        {
            return new DateTime(1900, 1, 1);
        } // EmptyDate

        #endregion
    }
}
