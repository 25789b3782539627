/*
 * Defines the interpreter's int type over the CLR int, with the alias "int". Only int data can be
 * loaded directly, and it is stored as the instance's "Value" data. Preloading adds no routines
 * and reports success.
 */
using System;
using System.ComponentModel.Composition;

using MEFEditor.ExtensionPoints;

namespace MEFEditor.Interpreting.ObjectModel
{
    /// <summary>
    /// Integer type; instances keep their int as "Value" data.
    /// </summary>
    [Export(typeof(ITypeDefinition))]
    class IntDefinition : DefinitionAbstract
    {
        public IntDefinition()
        {
            _alias = "int";
        }

        protected override Type WrappedType
        {
            get { return typeof(int); }
        }

        public override bool CanLoadFrom(object data)
        {
            return data is int;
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
