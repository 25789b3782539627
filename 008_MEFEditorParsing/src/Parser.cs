using MEFEditor.Globals;
using EnvDTE;

namespace MEFEditor.Parsing
{
    public static partial class Parser
    {
        private static Scanner _scanner;
        private static object _scannerLock = new object();

        static public INodeAST Parse(CodeElement element) {
            // The lock serializes parses so getTree never sees another caller's scanner replace
            // its own.
            lock (_scannerLock) {
                // getTree reads this shared field, so it must be set first.
                _scanner = new Scanner(element);
                return getTree();
            }
        }

    }
}
