// Stand-in for Java's java.util.UUID (Mono.Android).
namespace Java.Util
{
    public sealed partial class UUID : Java.Lang.Object
    {
        readonly global::System.Guid value;

        UUID(global::System.Guid value)
        {
            this.value = value;
        }

        public static UUID FromString(string name)
        {
            // Bad text throws FormatException here, where Java's fromString throws
            // IllegalArgumentException.
            return new UUID(global::System.Guid.Parse(name));
        }

        public override string ToString() => value.ToString("D");
    }
}
