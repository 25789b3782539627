using System;
using System.ComponentModel.Composition;
using EnvDTE;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing
{
    /// <summary>
    /// Parses a C# method body, given as its CodeElement, into a "SyntaxTree_v1.0" syntax tree.
    /// A syntax error, which the scanner has logged, is thrown where the scanner stopped.
    /// </summary>
    [Export(typeof(IParser))]
    public class CSharpParser : IParser
    {
        private readonly CSharpLanguage _language;

        public CSharpParser(CSharpLanguage language)
        {
            _language = language;
        }

        public IInvokeInfo ParseMethod(IParsingServices services, IInvokeInfo invokeInfo)
        {
            CodeElement element = invokeInfo.Instructions as CodeElement;
            IScanner scanner = _language.ScannerFactory.GetScanner(element);
            INodeAST root = Parser.Parse(scanner);
            if (root == null)
                throw new ParsingException(((Scanner)scanner).Message, scanner.Current.Position);
            return new SyntaxTree(element, root, invokeInfo.Dependencies);
        }

        public IInvokeInfo ParseInline(IParsingServices services, IInvokeInfo invokeInfo)
        {
            throw new NotImplementedException();
        }

        public string[] Languages
        {
            get { return _language.Languages; }
        }
    }

    /// <summary>
    /// The tree of a method body; it is its own invoke info and keeps the source's dependencies.
    /// </summary>
    internal class SyntaxTree : ISynaxTree, IInvokeInfo
    {
        public SyntaxTree(CodeElement sourceElement, INodeAST node, IDependency[] dependencies)
        {
            SourceElement = sourceElement;
            Node = node;
            Dependencies = dependencies;
        }

        public CodeElement SourceElement { get; private set; }

        public INodeAST Node { get; private set; }

        public string Language
        {
            get { return "SyntaxTree_v1.0"; }
        }

        public object Instructions
        {
            get { return this; }
        }

        public IDependency[] Dependencies { get; private set; }

        public bool IsDirty
        {
            get { return false; }
        }
    }
}
