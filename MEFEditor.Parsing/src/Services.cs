/*
 * Creates the parsing services and exports each through the global service registry.
 */
using MEFEditor.Globals;
using System.ComponentModel.Composition;

namespace MEFEditor.Parsing
{
    public static class Services
    {
        public static void Start()
        {
            // The instances are exported globally, so Start should be called only once.
            var parsingConnector = new ParsingConnetor();
            MEFEditor.Globals.Services.Export(parsingConnector);

            // The language needs the connector and the parser needs the language, so they are
            // created in this order.
            var language = new CSharpLanguage(parsingConnector);
            MEFEditor.Globals.Services.Export(language);
            MEFEditor.Globals.Services.Export(new CSharpParser(language));

            var semanticParser = new SemanticParser();
            MEFEditor.Globals.Services.Export(semanticParser);
        }
    }
}
