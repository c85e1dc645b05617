// Stand-in for Android.Util (Mono.Android): Log (kept in memory, not printed), IAttributeSet, ComplexUnitType.
using System.Collections.Generic;

namespace Android.Util
{
    public enum LogPriority
    {
        Verbose = 2,
        Debug = 3,
        Info = 4,
        Warn = 5,
        Error = 6,
        Assert = 7,
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }

    /// <summary>Logcat: lines are kept (Log.Lines), not shown on the device screen.</summary>
    public sealed partial class Log : Java.Lang.Object
    {
        static readonly List<string> lines = new List<string>();

        public static IReadOnlyList<string> Lines
        {
            get
            {
                lock (lines)
                    return lines.ToArray();
            }
        }

        /// <summary>
        /// Nothing is printed; lines go to an in-memory list that holds at most 1000, dropping the
        /// oldest first. This returns 0, whereas Android returns the number of bytes written.
        /// </summary>
        public static int WriteLine(LogPriority priority, string tag, string msg)
        {
            lock (lines)
            {
                lines.Add($"{priority.ToString()[0]}/{tag}: {msg}");
                if (lines.Count > 1000)
                    lines.RemoveAt(0);
            }
            return 0;
        }

        public static int Debug(string tag, string msg) => WriteLine(LogPriority.Debug, tag, msg);
        public static int Info(string tag, string msg) => WriteLine(LogPriority.Info, tag, msg);
        public static int Warn(string tag, string msg) => WriteLine(LogPriority.Warn, tag, msg);
        public static int Error(string tag, string msg) => WriteLine(LogPriority.Error, tag, msg);
        public static int Verbose(string tag, string msg) => WriteLine(LogPriority.Verbose, tag, msg);
    }

    /// <summary>The attributes of a layout XML element, as handed to a view's (Context, IAttributeSet) constructor.</summary>
    public partial interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string namespaceUri, string name);
        int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue);
        bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue);
        int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue);
        string IdAttribute { get; }
        string PositionDescription { get; }
    }
}
