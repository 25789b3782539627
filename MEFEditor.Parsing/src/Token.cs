/*
 * A scanned token holding its text, its position and links to the neighbouring tokens. As the
 * scanner creates tokens in order, they form a chain linked in both directions.
 */
using EnvDTE;
using MEFEditor.ExtensionPoints;
using System.Text.RegularExpressions;

namespace MEFEditor.Parsing
{
    public class Token : IToken
    {
        CodeElement _element;
        private Token()
        {

        }

        /// <summary>
        /// This constructor sets no Position and no links.
        /// </summary>
        public Token(CodeElement element, string rawData)
        {
            _element = element;
            
            Value = rawData;
        }


        /// <summary>
        /// Builds the start of a chain at offset 0 that has no Previous; the scanner uses it as the
        /// sentinel before the first real token.
        /// </summary>
        public static Token ZeroToken(CodeElement element, string value, ILanguageDefinition language)
        {
            return new Token() { Value = value, Position = new Position(element,0,language) };
        }
        

        /// <summary>
        /// Sets Previous and also sets the previous token's Next, so building tokens in order links
        /// them both ways. previousToken must not be null.
        /// </summary>
        public Token(CodeElement element, Match match, Token previousToken, ILanguageDefinition language)
        {
            _element = element;
            Value = match.Value;
            Previous = previousToken;
            Position = new Position(element, match, language);
            previousToken.Next = this;
        }


        public IToken Previous { get; private set; }
        public IToken Next { get; private set; }
        public string Value { get; private set; }
        public IPosition Position
        {
            get;
            private set;
        }
    }
}
