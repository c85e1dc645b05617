namespace Warehouse.Library
{
    /// <summary>
    /// Αποτέλεσμα σάρωσης: το κείμενο του κωδικού και η μορφή του.
    /// </summary>
    public class Result
    {
        public string Text { get; private set; }

        public BarcodeFormat BarcodeFormat { get; private set; }

        public Result(string text, BarcodeFormat format)
        {
            Text = text;
            BarcodeFormat = format;
        }
    }
}
