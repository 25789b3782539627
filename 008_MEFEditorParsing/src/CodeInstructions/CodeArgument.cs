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
        /// Arguments carry no source span, so reading End, Start or RemoveProvider throws.
        /// </summary>
        public IPosition End
        {
            get { throw new NotImplementedException(); }
        }

        public IPosition Start
        {
            get { throw new NotImplementedException(); }
        }

        public IRemoveProvider RemoveProvider
        {
            get { throw new NotImplementedException(); }
        }
    }
}
