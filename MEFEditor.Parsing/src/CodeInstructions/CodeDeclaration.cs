/*
 * Represents a variable declaration parsed from a declaration node. It records the node's span and
 * remove provider, builds the shared VariableInfo from the name operand, and creates the first
 * CodeVariable use of it. When the declaration is removed, a callback hooked onto its remove
 * provider writes the declaration again in front of a use that survives, so that use still has a
 * declared variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing.CodeInstructions
{
    class CodeDeclaration : ICodeDeclaration
    {
        VariableInfo _variable;
        ICodeVariable _codeVariable;
        public CodeDeclaration(IType type, bool isConstant, INodeAST declNode, IContext context)
        {
            Start = NodeTools.NodeStart(declNode);
            End = NodeTools.NodeEnding(declNode);
            RemoveProvider = declNode.RemoveProvider;
            
            // Operand 1 of the declaration node is taken as the variable's name node, and its
            // Value becomes VariableInfo.Name.
            INodeAST varNode = declNode.Operands[1];

            // Gives the name node a remove provider derived from the declaration's own provider;
            // the CodeVariable built below takes this provider as its own.
            varNode.RemoveProvider = MEFEditor.Parsing.RemoveProvider.GetRemove(declNode.RemoveProvider, varNode, false);
            
            InternalVariableInfo = new VariableInfo(type, isConstant, varNode);
            
            (declNode.RemoveProvider as RemoveProvider).AfterRemove = (tr,rem) => renewDeclaration(tr,rem,context);
              
            // Building the CodeVariable also registers it in InternalVariableInfo, so Variables
            // holds this use from the start.
            Variable = new CodeVariable(InternalVariableInfo, varNode);
        }


        /// <summary>
        /// Runs after a removal and walks the registered uses in order. At the first use whose
        /// remove provider is not in the removed set, it writes a declaration line before that
        /// use's line and returns the combined transformation. For example, if the first use went
        /// with the declaration and a second use remains, the declaration lands before the second
        /// use's line. If every use was removed, origTransf is returned unchanged.
        /// </summary>
        private IEditTransformation renewDeclaration(IEditTransformation origTransf, IEnumerable<IRemoveProvider> removedProviders, IContext context)
        {
            var remSet = new HashSet<IRemoveProvider>(removedProviders);
            foreach (var variable in this.VariableInfo.Variables)
            {
                if (!remSet.Contains(variable.RemoveProvider))
                {
                    var pos = variable.RemoveProvider.BeforeLinePosition(origTransf);
                    // The language at the target position builds the declaration text and wraps it
                    // as a line.
                    var lang = pos.Language;
                    var declaration = lang.Declaration(VariableInfo.Name, VariableInfo.VariableType, context);
                    declaration = lang.Line(declaration);
                    return StandardTransformations.Write(pos, origTransf, declaration);
                }
            }
            return origTransf;
        }

        public VariableInfo InternalVariableInfo
        {
            get { return _variable; }
            private set { _variable = value; }
        }

        public IVariableInfo VariableInfo
        {
            get { return InternalVariableInfo; }
        }

        public ICodeVariable Variable
        {
            get { return _codeVariable; }
            private set { _codeVariable = value; }
        }

        public bool IsType
        {
            get { return false; }
        }

        public IType ReturnedType
        {
            get { return VariableInfo.VariableType; }
        }

        public IType AcceptedType
        {
            get { return ReturnedType; }
        }

        public NodeKind Kind
        {
            get { return NodeKind.declaration; }
        }

        public IPosition End { get; private set; }

        public IPosition Start { get; private set; }

        public IRemoveProvider RemoveProvider { get; private set; }
    }



}
