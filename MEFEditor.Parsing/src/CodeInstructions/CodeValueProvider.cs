/*
 * Exposes a type named in the source as a value provider of node kind staticClass, so callers can
 * treat a type reference like any other value node.
 */
using System;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing.CodeInstructions
{
    /// <summary>
    /// Value that names a type, so IsType is always true; its span and remover are the class node's.
    /// </summary>
    internal class CodeValueProvider : ICodeValueProvider
    {
        public CodeValueProvider(IType type, INodeAST classNode)
        {
            // The type is checked before classNode is read, so a null type raises
            // ArgumentNullException even if classNode is also null.
            if (type == null) throw new ArgumentNullException("type");

            ReturnedType = type;
            IsType = true;
            RemoveProvider = classNode.RemoveProvider;
            End = NodeTools.NodeEnding(classNode);
            Start = NodeTools.NodeStart(classNode);
        }

        #region ICodeValueProvider Members
        public bool IsType
        {
            get; private set;
        }

        #endregion
        #region ICodeNode Members

        /// <summary>
        /// ReturnedType is the named type itself, and is never null after construction.
        /// </summary>
        public IType ReturnedType { get; private set; }

        public NodeKind Kind
        {
            get { return NodeKind.staticClass; }
        }

        public IPosition End
        {
            get; private set;
        }

        public IPosition Start
        {
            get; private set;
        }
        #endregion
        #region ICodeStatement Members


        public IRemoveProvider RemoveProvider
        {
            get; private set;
        }

        #endregion
    }
}
