/*
 * Tokenizes a code element's text with a regex and hands out tokens one at a time, linking each
 * one to the token before it. Move returns the current token and builds the next one from the
 * pending match. Errors passed to ThrowException are only recorded and logged; IsException shows
 * whether one occurred.
 */
using System.Text.RegularExpressions;

using EnvDTE;

using MEFEditor.ExtensionPoints;
using System.Diagnostics;
namespace MEFEditor.Parsing
{
    internal class Scanner : IScanner
    {
        private readonly Regex _tokenizer;
        private readonly ILanguageDefinition _language;

        private Match _match;
        private CodeElement _element;
        private Token _current;
       
        public bool End { get; private set; }
        public IToken Current
        {
            get
            {
                return _current;
            }
        }

        /// <summary>
        /// Scans the element's text as CodeWriter sees it, so token offsets match its buffer. The
        /// current token starts as an empty sentinel, so the first real token has a Previous.
        /// </summary>
        public Scanner(CodeElement element, Regex tokenizer, ILanguageDefinition language)
        {
            _element = element;
            _tokenizer = tokenizer;
            _language = language;
            // Null text is scanned as an empty string.
            _match = _tokenizer.Match(CodeWriter.GetTextFromElement(element) ?? "");
            _current = Token.ZeroToken(element, "", language);
            End = !_match.Success;
        }

        /// <summary>
        /// Returns the token that was current before the call, so the first call returns the empty
        /// sentinel. With two matches, the first call returns the sentinel, the second returns the
        /// first token and sets End, and every later call returns the second token.
        /// </summary>
        public IToken Move()
        {
            if(End)
                return _current;
            var retTok = _current;
            _current = new Token(_element, _match, retTok, _language);
            _match = _match.NextMatch();
            if(!_match.Success)
                End = true;

            return retTok;  
        }

        /// <summary>
        /// Nothing is thrown: the message is stored, traced and logged as an error, and IsException
        /// becomes true.
        /// </summary>
        public void ThrowException(string message)
        {
            Message = message;
            Trace.WriteLine("ScannerException: " + message);
            MEFEditor.Globals.Log.Error("{0}", message);
        }


        
        public bool IsException { get { return Message != null; } }
        
        public string Message { get; private set; }

    }
}
