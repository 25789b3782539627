/*
 * Represents the this object at a source node, carrying the enclosing type together with the
 * node's span and remove provider.
 */
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing.CodeInstructions
{
    class CodeThis : ICodeThis
    {
        public CodeThis(IType type, bool isStatic, INodeAST node)
        {
            ReturnedType = type;
            // A static context is reported through IsType, so the reference names the type itself
            // rather than an instance.
            IsType = isStatic;
            RemoveProvider = node.RemoveProvider;
            End = NodeTools.NodeEnding(node);
            Start = NodeTools.NodeStart(node);
        }
        public IType ReturnedType { get; private set; }

        public bool IsType { get; private set; }

        public NodeKind Kind
        {
            get { return NodeKind.thisObj; }
        }

        public IPosition End { get; private set; }

        public IPosition Start { get; private set; }

        public IRemoveProvider RemoveProvider { get; private set; }
    }
}
