/*
 * Contracts for a code model of methods. A method holds its locals and a chain of instructions,
 * each wrapping one statement. Statements, values and assignable targets are combined through
 * shared interfaces, and every node reports its kind, start and end positions and a remove
 * provider.
 */
using EnvDTE;

namespace MEFEditor.ExtensionPoints
{
    //INTERFACES AND ENUMS
    public enum NodeKind
    {
        declaration=0, 
        assign=1, 
        fCall=2,
        variable=3,
        argument=4,
        staticClass=5,
        value=6,
        thisObj=7,
        cCall=8,
        returnStatement=9,
    }

    public interface ICodeInstruction
    {
        /// <summary>
        /// Starting from ICodeMethod.FirstInstruction, following Next visits the method's
        /// statements in order.
        /// </summary>
        ICodeInstruction Next { get; }
        ICodeStatement Statement { get; }
    }

    public interface ICodeMethod
    {
        IVariableInfo[] Locals { get; }
        ICodeInstruction FirstInstruction { get; }
    }

    public interface ICodeNode
    {
        NodeKind Kind { get; }
        IRemoveProvider RemoveProvider { get; }
        IPosition End { get; }
        IPosition Start { get; }
    }

    /// <summary>
    /// A declaration is at once a statement, a value and an assignable target, so it fits wherever
    /// any of those is expected.
    /// </summary>
    public interface ICodeDeclaration:ICodeStatement, ICodeValueProvider, ICodeLValue, ICodeNode
    {
        IVariableInfo VariableInfo { get; }
        ICodeVariable Variable { get; }
    }

    public interface ICodeAssign : ICodeValueProvider, ICodeStatement, ICodeNode
    {
        ICodeLValue LValue { get; }
        ICodeValueProvider ValueProvider { get; }
    }

    public interface ICodeValueProvider:ICodeNode
    {
        bool IsType { get; }
        IType ReturnedType { get; }
    }

    /// <summary>
    /// RemoveProvider is declared by both ICodeNode and ICodeArgumented with the same signature, so
    /// one public property satisfies both.
    /// </summary>
    public interface ICodeCall : ICodeValueProvider, ICodeStatement, ICodeNode, ICodeArgumented
    {
        ICodeValueProvider CalledObject { get; }
    }

    public interface ICodeConstructorCall : ICodeValueProvider, ICodeStatement, ICodeNode, ICodeArgumented
    {
        IType ConstructedType { get; }
    }

    public interface ICodeValue:ICodeValueProvider,ICodeNode
    {
        IInstance Instance { get; }
    }

    public interface ICodeVariable : ICodeValueProvider, ICodeLValue, ICodeNode
    {
        IVariableInfo VariableInfo { get; }
    }

    /// <summary>
    /// Arguments are also assignable targets; ArgPos gives the position in the parameter list and
    /// Name the parameter name.
    /// </summary>
    public interface ICodeArgument : ICodeValueProvider, ICodeLValue, ICodeNode
    {
        string Name { get; }
        int ArgPos { get; }
    }

    public interface ICodeArgumented
    {
        ICodeValueProvider[] Arguments { get; }
        IMethodInfo MethodInfo { get; }
        IPosition NextArgument { get; }
        IRemoveProvider RemoveProvider { get; }
    }

    public interface ICodeLValue:ICodeNode
    {
        IType AcceptedType { get; }
    }

    /// <summary>
    /// Adds no members; it only marks nodes that can stand as a statement.
    /// </summary>
    public interface ICodeStatement : ICodeNode
    {
    }

    public interface ICodeThis : ICodeValueProvider, ICodeNode
    {
    }

    public interface ICodeReturn : ICodeStatement, ICodeNode
    {
        ICodeValueProvider ReturnValue { get; }
    }
}
