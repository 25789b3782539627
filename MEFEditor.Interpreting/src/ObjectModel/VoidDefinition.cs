/*
 * Registers the void type through MEF under the Constants.Type_Void name and the "void" alias,
 * with no methods.
 */
using System;
using System.ComponentModel.Composition;

using MEFEditor.ExtensionPoints;

namespace MEFEditor.Interpreting.ObjectModel
{
    [Export(typeof(ITypeDefinition))]
    class VoidDefinition : DefinitionAbstract
    {
        #region Construct

        public VoidDefinition()
        {
            _rawName = Constants.Type_Void;
            _alias = "void";
        }

        #endregion

        #region IDefinition

        protected override Type WrappedType
        {
            // As for arrays, no CLR type backs void.
            get { return null; }
        }

        public override bool PreloadRoutines(ITypeLoadingConnector reporter, IAssembly runtime)
        {
            // There is nothing to preload, so preloading always succeeds.
            return true;
        }
        #endregion
    }
}
