/*
 * Defines the interpreter's bool type over the CLR bool, with the alias "bool". Only bool data can
 * be loaded directly, and it is stored as the instance's "Value" data. Preloading adds no routines
 * and reports success.
 */
using System;
using System.ComponentModel.Composition;

using MEFEditor.ExtensionPoints;

namespace MEFEditor.Interpreting.ObjectModel
{
    /// <summary>
    /// Boolean type; instances keep their bool as "Value" data.
    /// </summary>
    [Export(typeof(ITypeDefinition))]
    class BoolDefinition : DefinitionAbstract
    {
        public BoolDefinition()
        {
            _alias = "bool";
        }

        protected override Type WrappedType
        {
            get { return typeof(bool); }
        }

        public override bool CanLoadFrom(object data)
        {
            return data is bool;
        }

        public override void DirectLoad(IExecInfo info, object data)
        {
            info.SetData("Value", data);
        }

        public override bool PreloadRoutines(ITypeLoadingConnector reporter, IAssembly runtime)
        {
            return true;
        }
    }
}
