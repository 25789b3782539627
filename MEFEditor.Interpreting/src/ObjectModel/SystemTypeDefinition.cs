using System;
using System.ComponentModel.Composition;

using MEFEditor.ExtensionPoints;

namespace MEFEditor.Interpreting.ObjectModel
{
    /// <summary>
    /// System.Type, made by typeof (from an IType) and by GetType (from a full name); instances
    /// keep the full name of the type as "Value" data.
    /// </summary>
    [Export(typeof(ITypeDefinition))]
    class SystemTypeDefinition : DefinitionAbstract
    {
        protected override Type WrappedType
        {
            get { return typeof(Type); }
        }

        public override bool CanLoadFrom(object data)
        {
            return data is string || data is IType;
        }

        public override void DirectLoad(IExecInfo info, object data)
        {
            var type = data as IType;
            info.SetData("Value", type != null ? type.FullName : data);
        }

        public override bool PreloadRoutines(ITypeLoadingConnector reporter, IAssembly runtime)
        {
            return true;
        }
    }
}
