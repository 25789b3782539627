using System;
using System.ComponentModel.Composition;

using MEFEditor.ExtensionPoints;

namespace MEFEditor.Interpreting.ObjectModel
{
    /// <summary>
    /// Type of the null value (IInstanceCreator.Null); it has no methods and wraps no CLR type.
    /// </summary>
    [Export(typeof(ITypeDefinition))]
    class NullDefinition : DefinitionAbstract
    {
        public NullDefinition()
        {
            _rawName = Constants.Type_Null;
        }

        protected override Type WrappedType
        {
            get { return null; }
        }

        public override bool PreloadRoutines(ITypeLoadingConnector reporter, IAssembly runtime)
        {
            return true;
        }
    }
}
