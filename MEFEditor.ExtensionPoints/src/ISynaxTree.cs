/*
 * Contracts for parsing EnvDTE code elements into syntax trees. A parsing connector turns a
 * scanning regular expression and a language into a scanner factory, which gives one scanner per
 * code element. The scanner yields tokens that are chained by Previous and Next and carry
 * positions. Tree nodes link to their parent, arguments, operands and subsequence, and mark their
 * extent with a starting and an ending token.
 */
using EnvDTE;

namespace MEFEditor.ExtensionPoints
{
    public interface INodeAST
    {
        NodeTypes NodeType { get; }
        INodeAST Parent { get; }
        INodeAST[] Arguments { get; }
        INodeAST[] Operands { get; }
        ISeqAST Subsequence { get; }
        string Value { get; }
        IToken StartingToken { get; }
        IToken EndingToken { get; }
        IRemoveProvider RemoveProvider { get; set; }
    }

    /// <summary>
    /// The capitalized members are aliases sharing the values of the lowercase ones (Call and call
    /// are both 1), so a switch cannot list both names of a pair, and ToString may return either
    /// name; postOperator has no alias.
    /// </summary>
    public enum NodeTypes
    {
        hierarchy = 0,
        call = 1,
        indexer = 2,
        declaration = 3,
        block = 4,
        binaryOperator = 5,
        prefixOperator = 6,
        postOperator = 7,

        Name = hierarchy,
        Call = call,
        Access = indexer,
        Declaration = declaration,
        Sequence = block,
        Operator = binaryOperator,
        PrefixOperator = prefixOperator,
    }

    public interface ISeqAST
    {
        INodeAST[] Lines { get; }
    }


    public interface IParsingConnector
    {
        IScannerFactory GetScannerFactory(string scanningRegexp, ILanguageDefinition language);
    }

    public interface IScannerFactory
    {
        IScanner GetScanner(CodeElement element);
    }

    public interface IScanner
    {
        bool End { get; }
        IToken Current { get; }
        IToken Move();
        void ThrowException(string message);
        bool IsException { get; }
    }

    public interface IToken
    {
        string Value { get; }
        IPosition Position { get; }
        IToken Previous { get; }
        IToken Next { get; }
    }

    public interface ISynaxTree
    {
        CodeElement SourceElement { get; }

        INodeAST Node { get; }
    }
}
