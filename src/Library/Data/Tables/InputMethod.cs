namespace Warehouse.Library.Data.Tables
{
    /// <summary>
    /// Τρόπος καταχώρησης είδους, όπως αποθηκεύεται στο ScannedCarpets.InputMethod.
    /// </summary>
    public enum InputMethod
    {
        HandEntry = 0
    }
}
