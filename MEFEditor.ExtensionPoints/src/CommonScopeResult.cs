/*
 * Immutable result of StandardEditations.GetCommonScope: the matching scope of each instance, the
 * transformation valid at that point, and the position where a statement using both instances can
 * be written.
 */
namespace MEFEditor.ExtensionPoints {
  public class CommonScopeResult {
    public readonly IInstanceScope Scope1, Scope2;

    public readonly IEditTransformation Transformation;

    public readonly IPosition CommonPosition;
    /// <param name="scp1">Current scope</param>
    /// <param name="scp2">Current scope</param>
    /// <param name="transf">origTransformation::CurrentSpace -> OriginalSpace</param>
    public CommonScopeResult(IInstanceScope scp1, IInstanceScope scp2, IEditTransformation transf, IPosition commonPosition) {
      Scope1=scp1;
      Scope2=scp2;
      Transformation=transf;
      CommonPosition=commonPosition;
    }
  }
}
