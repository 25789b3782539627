/*
 * Pins the wrapped object's hash code at construction, so the wrapper stays a stable hashed key.
 * HasChangedHashCode detects a change and ApplyChange adopts the new value.
 */
namespace MEFEditor.Globals
{
  internal class HashCodeWrapper
  {
    public object Object { get; private set; }
    public int OriginHashCode { get; private set; }

    public HashCodeWrapper(object obj)
    {
      this.OriginHashCode = obj.GetHashCode();
      this.Object = obj;
    }

    public bool HasChangedHashCode
    {
      get
      {
        return Object.GetHashCode() != this.OriginHashCode;
      }
    }

    /// <summary>
    /// A wrapper held in a hashed collection must be removed before this call and reinserted after
    /// it, or lookups will miss it.
    /// </summary>
    public void ApplyChange()
    {
      this.OriginHashCode = Object.GetHashCode();
    }

    public override int GetHashCode()
    {
      return OriginHashCode;
    }

    public override bool Equals(object obj)
    {
      // Another wrapper is compared by the object it wraps.
      var wrapper = obj as HashCodeWrapper;
      return Object.Equals(wrapper == null ? obj : wrapper.Object);
    }
  }
}
