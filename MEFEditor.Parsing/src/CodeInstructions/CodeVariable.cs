/*
 * One use of a variable in source. It points to the VariableInfo that holds the name and type,
 * which many uses can share.
 */
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing.CodeInstructions
{
    class CodeVariable : ICodeVariable
    {
        public CodeVariable(VariableInfo variableInfo, INodeAST node)
        {
            // Assigned before registering, because RegisterVariable asserts that the use refers
            // back to the same info.
            this.VariableInfo = variableInfo;
            End = NodeTools.NodeEnding(node);
            Start = NodeTools.NodeStart(node);
            RemoveProvider = node.RemoveProvider;
            // Adds this use to the info's Variables, which CodeDeclaration scans to find a
            // surviving use after removal.
            variableInfo.RegisterVariable(this);

        }



        public IType ReturnedType
        {
            get { return VariableType; }
        }

        public IType AcceptedType
        {
            get { return VariableType; }
        }

        public IType VariableType
        {
            get { return VariableInfo.VariableType; }
        }

        public NodeKind Kind
        {
            get { return NodeKind.variable; }
        }

        public IPosition End { get; private set; }

        public IPosition Start { get; private set; }

        public IRemoveProvider RemoveProvider { get; private set; }


        public IVariableInfo VariableInfo { get; private set; }

        public bool IsType
        {
            get { return false; }
        }
    }
}
