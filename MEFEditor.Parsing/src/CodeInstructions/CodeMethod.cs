/*
 * Holds a parsed method body: its arguments, local variables and the first instruction to run.
 */
using MEFEditor.ExtensionPoints;
using System.Collections.Generic;
using System.Linq;

namespace MEFEditor.Parsing.CodeInstructions
{
    class CodeMethod : ICodeMethod
    {
        public CodeMethod(IEnumerable<ICodeArgument> arguments, IEnumerable<IVariableInfo> locals, ICodeInstruction firstInstruction)
        {
            // Both sequences are copied into arrays once, so later changes to the passed
            // collections do not show here.
            Locals = locals.ToArray();
            Arguments = arguments.ToArray();
            FirstInstruction = firstInstruction;
        }
        public ICodeArgument[] Arguments { get; private set; }

        public IVariableInfo[] Locals { get; private set; }

        public ICodeInstruction FirstInstruction { get; private set; }
    }

}
