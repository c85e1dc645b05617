// Stand-in for Java's java.io.IOException (Mono.Android).
namespace Java.IO
{
    public partial class IOException : global::System.Exception
    {
        /// <summary>
        /// Unlike Mono.Android's IOException, which derives from Java.Lang.Exception, this class
        /// derives straight from System.Exception.
        /// </summary>
        public IOException()
        {
        }

        public IOException(string message) : base(message)
        {
        }
    }
}
