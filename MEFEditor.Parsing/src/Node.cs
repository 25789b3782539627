using System.Collections.Generic;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing
{
    /// <summary>
    /// Syntax tree node built by Parser. It spans from its first token to the last token of its
    /// arguments and operands; a statement also takes its terminating ';'.
    /// </summary>
    internal class Node : INodeAST
    {
        public Node(NodeTypes type, IToken token)
        {
            NodeType = type;
            Value = token.Value;
            StartingToken = EndingToken = token;
            Arguments = Operands = new INodeAST[0];
        }

        public NodeTypes NodeType { get; internal set; }
        public INodeAST Parent { get; private set; }
        public INodeAST[] Arguments { get; private set; }
        public INodeAST[] Operands { get; private set; }
        public ISeqAST Subsequence { get; internal set; }
        public string Value { get; internal set; }
        public IToken StartingToken { get; internal set; }
        public IToken EndingToken { get; internal set; }
        public IRemoveProvider RemoveProvider { get; set; }

        /// <summary>
        /// The node becomes the operands' parent and ends where the last one ends.
        /// </summary>
        internal Node SetOperands(params Node[] operands)
        {
            foreach (var operand in operands)
                operand.Parent = this;
            Operands = operands;
            EndingToken = operands[operands.Length - 1].EndingToken;
            return this;
        }

        internal void SetArguments(List<Node> arguments)
        {
            foreach (var argument in arguments)
                argument.Parent = this;
            Arguments = arguments.ToArray();
        }
    }

    internal class Sequence : ISeqAST
    {
        public Sequence(INodeAST[] lines)
        {
            Lines = lines;
        }

        public INodeAST[] Lines { get; private set; }
    }
}
