using System;

using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing.CodeInstructions
{
    /// <summary>
    /// A method parameter, identified by name and position in the argument list.
    /// </summary>
    class CodeArgument : ICodeArgument
    {
        public CodeArgument(string name, int argPos, IType type)
        {
            Name = name;
            ArgPos = argPos;
            ReturnedType = type;
        }

        /// <summary>
        /// A use of the parameter, placed at the node that names it.
        /// </summary>
        public CodeArgument(CodeArgument parameter, INodeAST node)
            : this(parameter.Name, parameter.ArgPos, parameter.ReturnedType)
        {
            End = NodeTools.NodeEnding(node);
            Start = NodeTools.NodeStart(node);
            RemoveProvider = node.RemoveProvider;
        }
        public string Name { get; private set; }

        public int ArgPos { get; private set; }

        public IType ReturnedType { get; private set; }

        public bool IsType
        {
            get { return false; }
        }

        public IType AcceptedType
        {
            get { return  ReturnedType; }
        }

        public NodeKind Kind
        {
            get { return NodeKind.argument; }
        }

        /// <summary>
        /// The parameter itself carries no source span; End, Start and RemoveProvider are null.
        /// </summary>
        public IPosition End { get; private set; }

        public IPosition Start { get; private set; }

        public IRemoveProvider RemoveProvider { get; private set; }
    }
}
