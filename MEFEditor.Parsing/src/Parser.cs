/*
 * Parsing shares one static scanner, so Parse holds a lock while it sets that scanner and builds
 * the tree.
 */
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing
{
    public static partial class Parser
    {
        private static IScanner _scanner;
        private static object _scannerLock = new object();

        static public INodeAST Parse(IScanner scanner) {
            lock (_scannerLock) {
                // The field is set inside the lock, so another Parse call cannot replace it until
                // this tree is returned.
                _scanner = scanner;
                return getTree();
            }
        }

    }
}
