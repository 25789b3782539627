/*
 * Represents a component instance whose export and import definitions start empty and are set
 * later. Its description shows the raw data's text and the definition's type.
 */
using MEFEditor.Globals;
using System;
using System.ComponentModel.Composition.Primitives;

namespace MEFEditor.ObjectModel
{
    public class InstanceComponent : InstanceComposable,IComponent
    {
        public InstanceComponent(IDefinition definition, object data)
            :base(definition,data)
        {
            Exports = new ExportDefinition[0];
            Imports = new ImportDefinition[0];
        }

        #region   IComponent implementation

        /// <summary>
        /// Settable so callers can replace the empty arrays given at construction.
        /// </summary>
        public System.ComponentModel.Composition.Primitives.ExportDefinition[] Exports { get; set; }

        public System.ComponentModel.Composition.Primitives.ImportDefinition[] Imports { get; set; }

        public IInstance Instance
        {
            get { return this; }
        }

        /// <summary>
        /// Always null; a component instance reports no composition points.
        /// </summary>
        public IFuncCall[] CompositionPoints
        {
            get { return null; }
        }

        public override ComposableDescription[] Description
        {
            get {
                    return new ComposableDescription[]
                    {
                        new ComposableDescription("ToString",this.RawData.ToString()),
                        new ComposableDescription("Type", this.Definition.Type)
                    }; }
        }

        /// <summary>
        /// Not set by the constructor, so it is null until assigned.
        /// </summary>
        public ExportDefinition SelfExport
        {
            get; set;
        }
        #endregion
    }
}
