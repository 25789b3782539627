using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing.CodeInstructions
{
    /// <summary>
    /// Method call built only through GetCall, which returns null when it cannot resolve the call.
    /// </summary>
    internal class CodeCall : ICodeCall
    {
        public CodeCall(){}

        public ICodeValueProvider CalledObject { get; private set; }

        public ICodeValueProvider[] Arguments { get; private set; }

        public IMethodInfo MethodInfo { get; private set; }

        public IType ReturnedType { get; private set; }

        internal static CodeCall GetCall(ICodeValueProvider calledObject, IMethodInfo methodInfo, IContext context, INodeAST node, ICodeValueProvider[] arguments = null)
        {
            // Null means the call could not be resolved; callers must check for it.
            if (methodInfo == null) return null;

            // Returns null when the return type is not found in the context rather than building a
            // call with no type.
            var retType = context.FindType(methodInfo.ReturnType);
            if (retType == null) return null;

            var res = new CodeCall();

            res.Arguments = arguments == null ? new ICodeValueProvider[0] : arguments;

            // With no arguments the insert point is just after the opening parenthesis;
            // otherwise it follows the last argument.
            if (res.Arguments.Length == 0) res.NextArgument = node.StartingToken.Next.Position.Shift(1);
            else  res.NextArgument = arguments[arguments.Length-1].End;

            res.CalledObject = calledObject;
            res.MethodInfo = methodInfo;
            // The span is copied from the called object, not taken from the call node. The result
            // is a value, even when the called object is a type.
            res.IsType = false;
            res.ReturnedType = retType;
            res.End = calledObject.End;
            res.Start = calledObject.Start;
            res.RemoveProvider = node.RemoveProvider;
            return res;
        }

        #region ICodeValueProvider Members

        public bool IsType
        {
            get; private set;
        }

        #endregion
        #region ICodeNode Members

        public NodeKind Kind
        {
            get { return NodeKind.fCall; }
        }

        public IPosition End
        {
            get;
            internal set;
        }

        public IPosition Start
        {
            get;
            internal set;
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

        public IPosition NextArgument { get; private set; }

        #endregion
    }
}
