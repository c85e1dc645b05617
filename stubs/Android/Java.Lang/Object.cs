// Stand-in for Java.Lang.Object and Java.Lang.ICharSequence (Mono.Android): the base of every Java-side object.
using System;

namespace Java.Lang
{
    public partial class Object : Android.Runtime.IJavaObject, IDisposable
    {
        /// <summary>
        /// Always zero here, as no Java peer exists, unlike Mono.Android, where Handle is the JNI
        /// reference of the Java instance.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public static implicit operator Object(string value) => value == null ? null : new StandIn.JavaValue(value);
        public static implicit operator Object(int value) => new StandIn.JavaValue(value);
        public static implicit operator Object(long value) => new StandIn.JavaValue(value);
        public static implicit operator Object(bool value) => new StandIn.JavaValue(value);
        public static implicit operator Object(float value) => new StandIn.JavaValue(value);
        public static implicit operator Object(double value) => new StandIn.JavaValue(value);

        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => Convert.ToInt32(((StandIn.JavaValue)value).Value);
        public static explicit operator long(Object value) => Convert.ToInt64(((StandIn.JavaValue)value).Value);
        public static explicit operator bool(Object value) => Convert.ToBoolean(((StandIn.JavaValue)value).Value);
    }

    public partial interface ICharSequence
    {
        char CharAt(int index);
        int Length();
        ICharSequence SubSequenceFormatted(int start, int end);
        string ToString();
    }
}

namespace StandIn
{
    /// <summary>A boxed Java value (java.lang.String, Integer, Boolean ...) as it travels through Object-typed members.</summary>
    internal sealed class JavaValue : Java.Lang.Object, Java.Lang.ICharSequence
    {
        public readonly object Value;

        public JavaValue(object value)
        {
            Value = value;
        }

        public char CharAt(int index) => ToString()[index];
        public int Length() => ToString().Length;
        public Java.Lang.ICharSequence SubSequenceFormatted(int start, int end) => new JavaValue(ToString().Substring(start, end - start));

        public override string ToString()
        {
            if (Value is bool b)
                return b ? "true" : "false";
            return Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public override bool Equals(object obj) => obj is JavaValue other && Equals(Value, other.Value);
        public override int GetHashCode() => Value == null ? 0 : Value.GetHashCode();
    }
}
