/*
 * Diagnostic stub: Start and Stop do nothing, and Accept returns the argument count.
 */
using MEFEditor.ExtensionPoints;

namespace MEFEditor {
  public class Diagnostic {
    public Diagnostic() {
    }

    public void Start() { }
    public void Stop() { }

    public int Accept(params object[] objs) {
      return objs.Length;
    }
  }
}
