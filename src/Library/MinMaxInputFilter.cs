using Android.Text;
using Java.Lang;

namespace Warehouse.Library
{
    /// <summary>
    /// Δέχεται μόνο ακέραιους μέσα στο διάστημα [min, max]. Μια αλλαγή που δίνει κείμενο εκτός ορίων
    /// απορρίπτεται ολόκληρη.
    /// </summary>
    public class MinMaxInputFilter : Object, IInputFilter
    {
        private readonly int min;
        private readonly int max;

        public MinMaxInputFilter(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            string current = dest.ToString();
            string text = current.Substring(0, dstart) + source.ToString().Substring(start, end - start) + current.Substring(dend);

            if (int.TryParse(text, out int value) && value >= min && value <= max)
                return null;

            return new String(string.Empty);
        }
    }
}
