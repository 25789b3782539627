/*
 * Syntax sequence given as an ordered array of line nodes.
 */
namespace MEFEditor.Globals
{
    public interface ISeqAST
    {
        INodeAST[] Lines { get; }
    }
}
