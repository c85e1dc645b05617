/*
 * Defines the data-access contract: a disposable connection with asynchronous Open and Close,
 * carpet lookup and saving, object lookup by ScanItemSource, lists of reference tables, and
 * per-shelf, per-document and per-day queries. In the shown code it is reached through
 * Helper.dbHelper.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Data.SqlClient;

using Warehouse.Library.Data.Tables;

namespace Warehouse.Library.Data
{
    public interface iDataHelper : IDisposable
    {
        #region Properties

        ConnectionType ConnectionType { get; }

        /// <summary>
        /// Asynchronous Opening of the connection
        /// </summary>
        /// <returns></returns>
        Task Open();

        /// <summary>
        /// Asynchronous Closing of the connection
        /// </summary>
        /// <returns></returns>
        Task Close();

        #endregion
        #region Methods

        /// <summary>
        /// ExtraInfos passes only the ID, so the default of false applies there, and it checks the
        /// result for null.
        /// </summary>
        ScannedCarpets FindCarpet(long ID, bool CreateIfNotExist = false);

        bool InsertOrUpdateCarpet(ScannedCarpets Carpet);

        /// <summary>
        /// This overload looks up an object by its code string; the next one looks it up by its
        /// Guid OID.
        /// </summary>
        TableObject FindObject(ScanItemSource Source, string Code);

        TableObject FindObject(ScanItemSource Source, Guid OID);

        string FindObjectDescription(ScanItemSource Source, Guid OID);

        #endregion
        #region Properties 2

        List<Collaborators> Collaborators { get; }

        List<Seazons> Seazons { get; }

        List<Categories> Categories { get; }

        List<Qualities> Qualities { get; }

        List<Colors> Colors { get; }

        List<Sizes> Sizes { get; }

        List<Shelves> Shelves { get; }

        /// <summary>
        /// The Shipments activity reads this property when it is created and again on every
        /// refresh.
        /// </summary>
        List<Shipments> Shipments { get; }

        List<ScannedCarpets> Carpets { get; }

        List<Services> Services { get; }

        List<ScannedCarpets> PackedToday();

        List<ScannedCarpets> ItemsOnShelf(Guid Shelf);

        List<ScannedCarpets> DocumentCarpets(int Document);

        List<ScannedCarpets> CheckedToday(string Column);

        int CheckedPieces(string Column);

        int ShelfPieces(Guid Shelf);

        void ResetConnection();

        bool IsConnectionValid();

        ID GetIdFromResult(Result Result);

        bool ExportNow(long OID, Guid Shelf);

        /// <summary>
        /// ExtraInfos shows these strings one per list row.
        /// </summary>
        List<string> PackedDayRelatedShelves(DateTime Packed);

        List<string> Label(long OID);

        bool ParentDataMissing(long ID);

        DateTime EmptyDate();

        #endregion
    }
}
