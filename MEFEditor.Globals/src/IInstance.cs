/*
 * Contract for an evaluable, editable value: its definition and raw data, notices when a reference
 * in a scope starts or stops holding it, and operator evaluation.
 */
using EnvDTE;
using EnvDTE80;

namespace MEFEditor.Globals
{
    public interface IInstance : IEditable, IEvaluable
    {
        IDefinition Definition { get; }
        object RawData { get; }
        void AddedToVariable(IReference reference, Scope scope);
        void RemovedFromVariable(IReference reference, Scope scope);
        IInstance EvalBinOperator(string OperatorName, IInstance op2);
        IInstance EvalUnOperator(string OperatorName, bool prefix = true);
    }
}
