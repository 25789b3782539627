/*
 * The shared description of one declared variable: its name, type and constness, plus every
 * CodeVariable use registered for it.
 */
using System.Collections.Generic;
using MEFEditor.ExtensionPoints;
using System;
using System.Linq;
using System.Diagnostics;

namespace MEFEditor.Parsing.CodeInstructions
{
    class VariableInfo : IVariableInfo
    {
        List<ICodeVariable> _variables = new List<ICodeVariable>();
        public string Name { get; private set; }

        public bool IsConstant { get; private set; }

        public IType VariableType { get; private set; }

        public ICodeVariable[] Variables 
        {
            get
            {
                // Returns a copy, so callers that iterate it are not affected by later
                // registrations.
                return _variables.ToArray();
            }
        }
        
        public VariableInfo(IType type, bool isConstant, INodeAST node)
        {
            VariableType = type;
            IsConstant = isConstant;
            // The name is the declaring node's Value text.
            Name = node.Value;
        }

        public void RegisterVariable(ICodeVariable variable)
        {
            if(variable == null)
                throw new ArgumentNullException("variable cannot be null");
            // Checked only in debug builds; elsewhere a use that points to another info is still
            // added.
            Debug.Assert(variable.VariableInfo == this);
            _variables.Add(variable);
        }
    }
}
