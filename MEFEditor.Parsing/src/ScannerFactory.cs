/*
 * Builds a scanner for each code element, all sharing one token-splitting regex compiled once in
 * the constructor and the same language definition.
 */
using MEFEditor.ExtensionPoints;
using System.ComponentModel.Composition;
using EnvDTE;
using System.Text.RegularExpressions;

namespace MEFEditor.Parsing
{
    internal class ScannerFactory : IScannerFactory
    {
        #region IScannerFactory Members
        readonly Regex _tokenizer;
        readonly ILanguageDefinition _language;
        public ScannerFactory(string tokenSplitter,ILanguageDefinition language)
        {
            // An invalid tokenSplitter pattern makes this constructor throw.
            this._tokenizer = new Regex(tokenSplitter, RegexOptions.Compiled);
            this._language = language;
            
        }

        public IScanner GetScanner(CodeElement element)
        {
            return new Scanner( element,_tokenizer, _language);
        }
        #endregion

    }
}
