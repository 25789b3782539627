using System.Linq;

namespace MEFEditor.ExtensionPoints
{
    /// <summary>
    /// Result of GetLineInScope: the matched scope together with the transformation under which the
    /// line lies in it.
    /// </summary>
    public class LineInScopeResult
    {
        /// <summary>
        /// Edit transformation which projects commands from current edition space to original edition space.
        /// origTransformation::TargetSpace(current) -> TargetSpace(original)
        /// </summary>
        public readonly IEditTransformation Transformation;
        public readonly IInstanceScope Scope;
        public LineInScopeResult(IInstanceScope scope, IEditTransformation transf)
        {
            this.Scope = scope;
            this.Transformation = transf;
        }
    }
}
