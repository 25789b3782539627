/*
 * Represents a return statement for the interpreter. It holds the returned value provider and
 * takes its start, end and remover from the syntax node it was built from.
 */
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing.CodeInstructions
{
    /// <summary>
    /// Return statement; ReturnValue is null for a bare return.
    /// </summary>
    class CodeReturn : ICodeReturn
    {
        public CodeReturn(ICodeValueProvider returnValue, INodeAST node)
        {
            ReturnValue = returnValue;
            End = NodeTools.NodeEnding(node);
            Start = NodeTools.NodeStart(node);
            RemoveProvider = node.RemoveProvider;
        }

        public ICodeValueProvider ReturnValue { get; private set; }

        public NodeKind Kind
        {
            get { return NodeKind.returnStatement; }
        }

        public IPosition End { get; private set; }

        public IPosition Start { get; private set; }

        public IRemoveProvider RemoveProvider { get; private set; }
    }
}
