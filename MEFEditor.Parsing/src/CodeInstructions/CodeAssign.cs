/*
 * Represents an assignment statement as a code value: it pairs the assigned target with the
 * provider of the assigned value, and takes its source span and remover from the assignment node.
 */
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing.CodeInstructions
{
    internal class CodeAssign : ICodeAssign
    {
        public CodeAssign(ICodeLValue lValue, ICodeValueProvider valueProvider, INodeAST assignNode)
        {
            LValue = lValue;
            ValueProvider = valueProvider;
            // Start and End cover the whole assignment node, not just the target or the value.
            End = NodeTools.NodeEnding(assignNode);
            Start = NodeTools.NodeStart(assignNode);
            RemoveProvider = assignNode.RemoveProvider; 
        }


        public ICodeLValue LValue { get; private set; }

        public ICodeValueProvider ValueProvider { get; private set; }

        #region ICodeValueProvider Members

        /// <summary>
        /// The reported type is the one the target accepts, not the type the value provider
        /// returns.
        /// </summary>
        public IType ReturnedType
        {
            get { return LValue.AcceptedType; }
        }
    
        public bool IsType
        {
            get { return false; }
        }

        #endregion

        #region ICodeNode Members

        public NodeKind Kind
        {
            get { return NodeKind.assign; }
        }

        public IPosition End { get; private set; }

        public IPosition Start { get; private set; }
        #endregion
        #region ICodeStatement Members


        public IRemoveProvider RemoveProvider
        {
            get; private set;
        }

        #endregion
    }
}
