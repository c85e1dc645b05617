// Stand-in for Android.Widget.TextView, EditText and Button (Mono.Android): text (literal or @string), hint,
// text size, input type and input filters; typing goes through the filters as on a device.
using System.Globalization;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Java.Lang;
using StandIn;

namespace Android.Widget
{
    public partial class TextView : View
    {
        string text = "";
        IInputFilter[] filters = new IInputFilter[0];

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs == null)
                return;
            var res = Phone.Require().Res;
            string ns = Res.AndroidNs.NamespaceName;
            text = res.Text(attrs.GetAttributeValue(ns, "text")) ?? "";
            Hint = res.Text(attrs.GetAttributeValue(ns, "hint"));
            string size = attrs.GetAttributeValue(ns, "textSize");
            if (size != null)
            {
                // Only the leading number is kept, and the unit suffix is dropped. TextSize then
                // returns that number, while Android returns the size in pixels.
                var digits = System.Text.RegularExpressions.Regex.Match(size, @"^[0-9.]+");
                if (digits.Success)
                    TextSize = float.Parse(digits.Value, CultureInfo.InvariantCulture);
            }
            switch (attrs.GetAttributeValue(ns, "inputType"))
            {
                case "number":
                    InputType = InputTypes.ClassNumber;
                    break;
                case "numberDecimal":
                    InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
                    break;
                case "textPassword":
                    InputType = InputTypes.ClassText | InputTypes.TextVariationPassword;
                    break;
            }
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        public virtual string Text
        {
            get => text;
            set
            {
                // The input filters are not applied here; only TypeText runs them. Android's
                // SetText passes the text through the filters.
                text = value ?? "";
            }
        }

        public void SetText(int resid) => Text = Phone.Require().Res.GetString(resid);

        public void SetText(string text, BufferType type) => Text = text;

        public void SetText(ICharSequence text, BufferType type) => Text = text?.ToString();

        public void Append(string more) => Text = text + more;

        public string Hint { get; set; }

        /// <summary>The size last set, in the unit it was given (layout textSize or SetTextSize).</summary>
        public float TextSize { get; set; } = 14;

        public ComplexUnitType TextSizeUnit { get; private set; } = ComplexUnitType.Sp;

        public void SetTextSize(ComplexUnitType unit, float size)
        {
            TextSizeUnit = unit;
            TextSize = size;
        }

        public virtual InputTypes InputType { get; set; }

        public void SetFilters(IInputFilter[] filters) => this.filters = filters ?? new IInputFilter[0];

        /// <summary>Replaces the text as a user would type it: character by character through the input filters.</summary>
        internal void TypeText(string typed)
        {
            string current = "";
            foreach (char c in typed)
            {
                string piece = c.ToString();
                if (InputType.HasFlag(InputTypes.ClassNumber) && !InputType.HasFlag(InputTypes.ClassText))
                {
                    bool ok = char.IsDigit(c) || (c == '.' || c == ',') && InputType.HasFlag(InputTypes.NumberFlagDecimal)
                        || c == '-' && InputType.HasFlag(InputTypes.NumberFlagSigned);
                    if (!ok)
                        continue;
                }
                foreach (var filter in filters)
                {
                    var result = filter.FilterFormatted(new SpannableString(piece), 0, piece.Length, new SpannableString(current), current.Length, current.Length);
                    if (result != null)
                        piece = result.ToString();
                }
                current += piece;
            }
            Text = current;
        }

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2,
        }
    }

    public partial class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Focusable = true;
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Focusable = true;
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        internal override void OnPerformClick() => RequestFocus();
    }

    public partial class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = true;
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }
    }
}
