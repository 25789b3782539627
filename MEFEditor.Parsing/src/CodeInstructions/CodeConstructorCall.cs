/*
 * Describes a constructor call in parsed code: it records the constructed type, the constructor
 * method info and the argument providers, and reports the constructed type as the value it
 * returns.
 */
using System;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing.CodeInstructions
{
    internal class CodeConstructorCall : ICodeConstructorCall
    {
        public CodeConstructorCall(IType constructorType, IMethodInfo info, ICodeValueProvider[] arguments, INodeAST node)
        {
            ConstructedType = constructorType;

            // Only constructor method infos are accepted; any other info stops construction with
            // NotSupportedException, after ConstructedType has already been set.
            if (!info.IsConstructor) throw new NotSupportedException("given info is not constructor methodInfo");

            MethodInfo = info;

            // A null argument array becomes an empty one, so Arguments is never null afterwards.
            Arguments = arguments == null ? new ICodeValueProvider[0] : arguments;

            // NextArgument is where a new argument would be inserted: at the node's ending token
            // when there are no arguments, otherwise at the end of the last argument.
            if (Arguments.Length == 0) NextArgument = node.EndingToken.Position;
            else NextArgument = Arguments[Arguments.Length - 1].End ;


            End = NodeTools.NodeEnding(node);
            Start = NodeTools.NodeStart(node);
            RemoveProvider = node.RemoveProvider; 
        }


        public ICodeValueProvider[] Arguments { get; private set; }

        public IType ConstructedType { get; private set; }

        public IMethodInfo MethodInfo { get; private set; }

        #region ICodeValueProvider Members

        public bool IsType
        {
            get { return false; }
        }

        public IType ReturnedType
        {
            get { return ConstructedType; }
        }
        #endregion

        #region ICodeNode Members

        public NodeKind Kind
        {
            get { return NodeKind.cCall; }
        }

        public IPosition End
        {
            get;
            private set;
        }

        public IPosition Start
        {
            get;
            private set;
        }
        #endregion
        #region ICodeStatement Members


        public IRemoveProvider RemoveProvider
        {
            get;
            private set;
        }

        #endregion

        #region ICodeArgumented Members

        public IPosition NextArgument
        {
            get;
            private set;
        }
        #endregion
    }
}
