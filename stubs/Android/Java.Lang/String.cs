// Stand-in for Java.Lang.String (Mono.Android): a Java string as a char sequence (input filters return one).
namespace Java.Lang
{
    public sealed partial class String : Object, ICharSequence
    {
        readonly string value;

        public String()
        {
            value = "";
        }

        public String(string value)
        {
            this.value = value ?? "";
        }

        /// <summary>
        /// An index out of range throws .NET's IndexOutOfRangeException here, not Java's
        /// StringIndexOutOfBoundsException.
        /// </summary>
        public char CharAt(int index) => value[index];
        public int Length() => value.Length;
        public ICharSequence SubSequenceFormatted(int start, int end) => new String(value.Substring(start, end - start));
        public override string ToString() => value;
        public override bool Equals(object obj) => obj is String other && other.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }
}
