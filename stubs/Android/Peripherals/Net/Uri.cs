// Stand-in for Android's android.net.Uri (Mono.Android): file:// and content:// addresses.
namespace Android.Net
{
    public partial class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
            int colon = text.IndexOf(':');
            Scheme = colon > 0 ? text.Substring(0, colon) : null;
            string rest = colon > 0 ? text.Substring(colon + 1) : text;
            int end = rest.IndexOfAny(new[] { '?', '#' });
            if (end >= 0)
                rest = rest.Substring(0, end);
            if (rest.StartsWith("//"))
            {
                int slash = rest.IndexOf('/', 2);
                rest = slash < 0 ? "" : rest.Substring(slash);
            }
            // An opaque address such as mailto:x gets x as its Path here, where Android gives
            // null.
            Path = global::System.Uri.UnescapeDataString(rest);
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public static Uri FromFile(Java.IO.File file)
        {
            // The path is not percent-encoded here, unlike Android's fromFile, so ToString shows
            // spaces as they are.
            return new Uri("file://" + file.AbsolutePath);
        }

        public string Scheme { get; }

        /// <summary>The decoded path, e.g. the file's path for a file:// address.</summary>
        public string Path { get; }

        public override string ToString() => text;
    }
}
