/*
 * Packages a parsed ICodeMethod as invoke information tagged with a fixed language name. The
 * method object itself is exposed through Instructions.
 */
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing.CodeInstructions
{
    class SemanticInvokeInfo :  IInvokeInfo
    {
        object _instructions;

        public SemanticInvokeInfo(ICodeMethod method)
        {
            Instructions = method;
        }

        public string Language
        {
            // This tag tells consumers that Instructions holds an ICodeMethod.
            get { return "SemanticTree_v1.0"; }
        }

        public object Instructions
        {
            get { return _instructions; }
            private set { _instructions = value; }
        }

        public IDependency[] Dependencies
        {
            // No dependencies are reported.
            get { return null; }
        }

        public bool IsDirty
        {
            get { return false; }
        }
    }
}
