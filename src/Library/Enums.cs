using Android.Graphics;

namespace Warehouse.Library
{
    #region Enums

    /// <summary>
    /// Barcode formats
    /// </summary>
    public enum BarcodeFormat
    {
        /// <summary>
        /// Values are stored as numbers in the preferences, so they must not be renumbered.
        /// </summary>
        Unknown = 0, Ean8 = 1, Ean13 = 2, Code39 = 3, Code128 = 4
    }

    public enum ServiceType
    {
        Unknown = 0,
        Basic = 1,
        Extra = 2,
        Border = 3
    }

    public enum CategoryType
    {
        Carpet = 0,
        Clothing = 1,
        Linen = 2,
        Etc = 3
    }

    /// <summary>
    /// Source of data
    /// </summary>
    public enum ScanItemSource
    {
        /// <summary>
        /// The numbers select the source in FindObject, so the order must stay fixed.
        /// </summary>
        Collaborator = 0,
        Seazon = 1,
        Code = 2,
        Category = 3,
        Quality = 4,
        Color = 5,
        Size = 6,
        Length = 7,
        Width = 8,
        Shelf = 9,
        DocuNum = 10,
        Quantity = 11,
        Pieces = 12,
        Total = 13
    };

    public enum FeatureType
    {
        list = 0,
        Dimension = 1,
    }

    public enum FragmentDirection
    {
        Enter = 0,
        Exit = 1,
    }

    /// <summary>
    /// Data connection type.
    /// </summary>
    public enum ConnectionType
    {
        Local = 0,
        File = Local,
        SqlServer = 1,
        WebService = 2,
        Document = 3
    }

    /// <summary>
    /// From which unit the measurments are read.
    /// </summary>
    public enum DimensionIn
    {
        /// <summary>
        /// This starts at 1; these numbers are stored and compared in SetUnit.
        /// </summary>
        Meters = 1,
        Centimeters = 2,
        Milimeters = 3
    }

    /// <summary>
    /// Enables a product to be shipped.
    /// </summary>
    public enum Shipment
    {
        /// <summary>
        /// Stored as the "shipment" preference value.
        /// </summary>
        Customer = 0,
        Shelf = 1
    }

    #endregion

}
