// Stands in for the Java API the app's files call: Java.Lang.Object (the base of every Android
// object and callback) and Java.Util.UUID.
namespace Java.Lang
{
  public class Object : IDisposable
  {
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
    }
  }
}

namespace Java.Util
{
  public sealed class UUID : Java.Lang.Object
  {
    private readonly Guid Value;

    private UUID(Guid value)
    {
      Value = value;
    }

    /// <summary>Parses the 8-4-4-4-12 hex form; throws on anything else, as Java does.</summary>
    public static UUID FromString(string name)
    {
      if (name == null) throw new ArgumentNullException(nameof(name));
      return new UUID(Guid.ParseExact(name, "D"));
    }

    // Java prints UUIDs in lower case.
    public override string ToString() => Value.ToString("D");

    public override bool Equals(object obj) => obj is UUID other && other.Value == Value;

    public override int GetHashCode() => Value.GetHashCode();
  }
}
