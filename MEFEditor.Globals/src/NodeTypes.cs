/*
 * Kinds of syntax node, as given by a node's NodeType.
 */
namespace MEFEditor.Globals
{
    public enum NodeTypes
    {
        hierarchy, call, indexer, declaration, block, binaryOperator, prefixOperator, postOperator
    }
}
