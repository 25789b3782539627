namespace MEFEditor.Globals
{
    /// <summary>
    /// Navod: Instance, Definition -> referencni typy; Node -> linka, DataElement -> hodnota, Token -> texov hodnota
    /// </summary>
    public interface INodeAST
    {
        /// <summary>
        /// The node kind decides which of Arguments, Operands or Subsequence are used.
        /// </summary>
        NodeTypes NodeType { get; }
        INodeAST Parent { get; }
        INodeAST[] Arguments { get; }
        INodeAST[] Operands { get; }
        ISeqAST Subsequence { get; }
        string Value { get; }
        IToken StartingToken { get; }
        IToken EndingToken { get; }
    }
}
