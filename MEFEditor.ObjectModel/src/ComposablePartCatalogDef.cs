using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.ObjectModel
{
    /// <summary>
    /// Base type of the catalogs (the ComposablePartCatalogDef of ObjectDef.cs), so that
    /// IType.Is tells a catalog and aggregate catalogs accept every catalog.
    /// </summary>
    [Export(typeof(ITypeDefinition))]
    class ComposablePartCatalogDef : DefinitionAbstract
    {
        public static readonly string TypeName = typeof(ComposablePartCatalog).FullName;

        protected override Type WrappedType
        {
            get { return typeof(ComposablePartCatalog); }
        }

        public override bool PreloadRoutines(ITypeLoadingConnector connector, IAssembly runtime)
        {
            return true;
        }
    }
}
