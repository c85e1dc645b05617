// Stand-in for Android.Text (Mono.Android): input types, input filters, spanned text and text-change events.
using System;
using Java.Lang;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        ClassDatetime = 4,
        NumberFlagSigned = 4096,
        NumberFlagDecimal = 8192,
        TextVariationPassword = 128,
        TextVariationEmailAddress = 32,
        TextFlagCapCharacters = 4096,
        TextFlagMultiLine = 131072,
        NumberVariationPassword = 16,
    }

    public partial interface ISpanned : ICharSequence
    {
    }

    /// <summary>Filters typed text; FilterFormatted returns null to accept, or the replacement ("" rejects).</summary>
    public partial interface IInputFilter
    {
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public partial class SpannableString : Java.Lang.Object, ISpanned
    {
        readonly string text;

        public SpannableString(string source)
        {
            // A null source becomes empty text here, whereas Android's constructor fails on null.
            text = source ?? "";
        }

        public SpannableString(ICharSequence source) : this(source?.ToString())
        {
        }

        public char CharAt(int index) => text[index];
        public int Length() => text.Length;
        public ICharSequence SubSequenceFormatted(int start, int end) => new SpannableString(text.Substring(start, end - start));
        public override string ToString() => text;
    }
}
