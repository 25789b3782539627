/*
 * Describes a variable by name, constancy and type, along with the variable nodes whose
 * VariableInfo points back to it.
 */
using EnvDTE;

namespace MEFEditor.ExtensionPoints
{
    public interface IVariableInfo
    {
        string Name { get; }
        bool IsConstant { get; }
        IType VariableType { get; }
        ICodeVariable[] Variables { get; }
    }
}
