using System;
using System.IO;
using System.Linq;
using System.Threading;
using SQLite;
using StandIn;
using Warehouse.Fragments;
using Warehouse.Library;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Warehouse.Tests
{
    /// <summary>
    /// The app started on the device stand-in, in a new device folder, with the default scanner
    /// ("BS80+5653") paired. Rows and preferences can be put in place before the start.
    /// </summary>
    sealed class Device : IDisposable
    {
        public readonly Phone Phone;

        public Device(string prefs = null, params object[] rows) : this(null, prefs, rows)
        {
        }

        /// <summary>With echo, the first screen and the event lines are written there as they come.</summary>
        public Device(TextWriter echo, string prefs, object[] rows)
        {
            string folder = Path.Combine(Path.GetTempPath(), "warehouse-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "shared_prefs"));
            File.WriteAllText(Path.Combine(folder, "bluetooth.txt"), "BS80+5653\n");
            File.WriteAllText(Path.Combine(folder, "printers.txt"), "1|SPP-L310|74:F0:7D:E0:00:01\n");
            if (prefs != null)
                File.WriteAllText(Path.Combine(folder, "shared_prefs", "default.xml"), "<map>" + prefs + "</map>");
            if (rows.Length > 0)
                Seed(folder, rows);

            Helper.dbHelper = null;
            Phone = Phone.Boot(folder, typeof(Root).Assembly, echo);
            // The splash opens the database after a delay of its own; wait for the screen it opens.
            for (int i = 0; i < 200 && Root.mCurrentFragment is Splash; i++)
                Thread.Sleep(50);
            Phone.WaitIdle();
        }

        public string Folder => Phone.DeviceFolder;

        public Root Root => (Root)Phone.CurrentActivity;

        public string DatabasePath => LocalDatabase(Folder);

        static string LocalDatabase(string folder) => Path.Combine(folder, "files", "Download", "Warehoust.db");

        /// <summary>Runs shell commands in order; returns what the last one printed.</summary>
        public string Run(params string[] commands)
        {
            string output = null;
            foreach (string command in commands)
                output = Phone.Run(command);
            return output;
        }

        /// <summary>Rows written into the local database file before the app opens it.</summary>
        static void Seed(string folder, object[] rows)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(LocalDatabase(folder)));
            using (var db = new SQLiteConnection(LocalDatabase(folder), storeDateTimeAsTicks: true))
            {
                foreach (var row in rows)
                {
                    db.CreateTable(row.GetType());
                    db.Insert(row);
                }
            }
        }

        public T Query<T>(Func<SQLiteConnection, T> read)
        {
            using (var db = new SQLiteConnection(DatabasePath, storeDateTimeAsTicks: true))
                return read(db);
        }

        public void Dispose()
        {
            Helper.dbHelper.ResetConnection();
            Helper.dbHelper = null;
            Phone.Dispose();
        }
    }
}
