/*
 * Wraps one statement as a link in a singly linked chain of instructions; Next is settable so
 * links can be joined after construction.
 */
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing.CodeInstructions
{
    internal class CodeInstruction : ICodeInstruction
    {
        public CodeInstruction(ICodeStatement statement)
        {
            Statement = statement;
        }


        #region ICodeInstruction Members

        public ICodeInstruction Next {get;set;}

        public ICodeStatement Statement {get;private set;}

        #endregion
    }
}
