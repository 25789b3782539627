/*
 * Exported through MEF as the IParsingConnector. It hands out scanner factories built from a
 * tokenizing regex and a language definition.
 */
using System.ComponentModel.Composition;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing
{
    [Export(typeof(IParsingConnector))]
    class ParsingConnetor : IParsingConnector
    {
        
        public IScannerFactory GetScannerFactory(string scanningRegexp, ILanguageDefinition language)
        {
            return new ScannerFactory(scanningRegexp, language);
        }
    }
}
