/*
 * Computes the source positions that bound a node: just past the token before its first token, and
 * the position of the token after its last.
 */
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing.CodeInstructions
{
    static class NodeTools
    {
        public static IPosition NodeEnding(INodeAST node)
        {
            return node.EndingToken.Next.Position;
        }

        public static IPosition NodeStart(INodeAST node)
        {
            IToken token = node.StartingToken.Previous;
            return token.Position.Shift(token.Value.Length);
        }
    }
}
