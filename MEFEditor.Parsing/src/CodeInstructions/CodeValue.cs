/*
 * A value instruction that wraps an instance produced from a source node. Its returned type is the
 * instance's type.
 */
using System;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing.CodeInstructions
{
    class CodeValue : ICodeValue
    {
        public CodeValue(IInstance instance, INodeAST sourceNode)
        {
            Instance = instance;
            RemoveProvider = sourceNode.RemoveProvider;
            // The span is read directly from the node's ending and starting tokens, not through
            // NodeTools as the other instructions do.
            End = sourceNode.EndingToken.Position;
            Start = sourceNode.StartingToken.Position;
        }

        public IInstance Instance { get; private set; }

        public bool IsType
        {
            get { return false; }
        }

        public IType ReturnedType
        {
            // Read from Instance on every call, so a value built with a null instance fails here.
            get { return Instance.Type; }
        }

        public NodeKind Kind
        {
            get { return NodeKind.value; }
        }

        public IPosition End { get; private set; }

        public IPosition Start { get; private set; }

        public IRemoveProvider RemoveProvider { get; private set; }
    }
}
