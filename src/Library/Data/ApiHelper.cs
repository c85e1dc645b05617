/*
 * Fills the iDataHelper role for a web-service connection, building on GeneralHelper.
 * ConnectionType reports ConnectionType.WebService, and EmptyDate returns the fixed DateTime built
 * in its body.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Warehouse.Library.Data.Tables;

namespace Warehouse.Library.Data
{
    class ApiHelper : GeneralHelper, iDataHelper

    {
        /// <summary>
        /// Expression-bodied, so the value is fixed and reading it opens no connection.
        /// </summary>
        public ConnectionType ConnectionType => ConnectionType.WebService;

        public List<Collaborators> Collaborators => throw new NotImplementedException();

        public List<Seazons> Seazons => throw new NotImplementedException();

        public List<Categories> Categories => throw new NotImplementedException();

        public List<Qualities> Qualities => throw new NotImplementedException();

        public List<Colors> Colors => throw new NotImplementedException();

        public List<Sizes> Sizes => throw new NotImplementedException();

        public List<Shelves> Shelves => throw new NotImplementedException();

        public List<ScannedCarpets> Carpets => throw new NotImplementedException();

        public List<Services> Services => throw new NotImplementedException();

        public List<Shipments> Shipments => throw new NotImplementedException();

        public int CheckedPieces(string Column)
        {
            throw new NotImplementedException();
        }

        public List<ScannedCarpets> CheckedToday(string Column)
        {
            throw new NotImplementedException();
        }

        public Task Close()
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        public List<ScannedCarpets> DocumentCarpets(int Document)
        {
            throw new NotImplementedException();
        }

        public bool ExportNow(long OID, Guid Shelf)
        {
            throw new NotImplementedException();
        }

        public ScannedCarpets FindCarpet(long ID, bool CreateIfNotExist = false)
        {
            throw new NotImplementedException();
        }

        public TableObject FindObject(ScanItemSource Source, string Code)
        {
            throw new NotImplementedException();
        }

        public TableObject FindObject(ScanItemSource Source, Guid OID)
        {
            throw new NotImplementedException();
        }

        public string FindObjectDescription(ScanItemSource Source, Guid OID)
        {
            throw new NotImplementedException();
        }

        public ID GetIdFromResult(Result Result)
        {
            throw new NotImplementedException();
        }

        public bool InsertOrUpdateCarpet(ScannedCarpets Carpet)
        {
            throw new NotImplementedException();
        }

        public bool IsConnectionValid()
        {
            throw new NotImplementedException();
        }

        public List<ScannedCarpets> ItemsOnShelf(Guid Shelf)
        {
            throw new NotImplementedException();
        }

        public List<string> Label(long OID)
        {
            throw new NotImplementedException();
        }

        public Task Open()
        {
            throw new NotImplementedException();
        }

        public List<string> PackedDayRelatedShelves(DateTime Packed)
        {
            throw new NotImplementedException();
        }

        public List<ScannedCarpets> PackedToday()
        {
            throw new NotImplementedException();
        }

        public bool ParentDataMissing(long ID)
        {
            throw new NotImplementedException();
        }

        public void ResetConnection()
        {
            throw new NotImplementedException();
        }

        public int ShelfPieces(Guid Shelf)
        {
            throw new NotImplementedException();
        }

       /// <summary>
       /// Builds a fresh value on each call, at midnight with Kind Unspecified. DateTime equality
       /// compares ticks only, so the result equals any other value with the same ticks whatever
       /// its Kind.
       /// </summary>
       public DateTime EmptyDate() { return new DateTime(1900, 1, 1); }
    }
}
