/*
 * Gives the Interpreting component a single entry point, Start, which passes a new instance of
 * each built-in type definition and of both interpreters to MEFEditor.Globals.Services.Export.
 */
using MEFEditor.ExtensionPoints;
using MEFEditor.Interpreting.ObjectModel;

namespace MEFEditor.Interpreting
{
    public static class Services
    {
        /// <summary>
        /// Starts the Interpreting Component.
        /// </summary>
        public static void Start()
        {
            // Registers each built-in type definition and the interpreters with the editor's global
            // services.
            MEFEditor.Globals.Services.Export(new ObjectDefinition());
            MEFEditor.Globals.Services.Export(new StringDefinition());
            MEFEditor.Globals.Services.Export(new ArrayDefinition());
            MEFEditor.Globals.Services.Export(new VoidDefinition());
            // NullDefinition is the type of the null value and wraps no CLR type.
            MEFEditor.Globals.Services.Export(new NullDefinition());
            MEFEditor.Globals.Services.Export(new IntDefinition());
            MEFEditor.Globals.Services.Export(new BoolDefinition());
            // SystemTypeDefinition stores a type's full name as "Value" data.
            MEFEditor.Globals.Services.Export(new SystemTypeDefinition());

            MEFEditor.Globals.Services.Export(new NativeMethodInterpreter());
            // SemanticInterpreter runs "SemanticTree_v1.0" method bodies; inline calls throw
            // NotSupportedException.
            MEFEditor.Globals.Services.Export(new SemanticInterpreter());
        }
    }
}
