using System;
using System.Linq;
using Mono.Cecil;
using MEFEditor.ExtensionPoints;
using IMemberDefinition = MEFEditor.ExtensionPoints.IMemberDefinition;

namespace MEFEditor.Globals.TypeSystem.MSIL
{
    /// <summary>
    /// MSIL member definition
    /// </summary>
    internal class MSILMemberDefinition : IMemberDefinition
    {
        #region Properties

        /// <summary>
        /// Get the exports of this member
        /// </summary>
        public IExpDefinition[] Exports { get; private set; }
        /// <summary>
        /// Get the imports of this member
        /// </summary>
        public IImpDefinition[] Imports { get; private set; }
        /// <summary>
        /// If the variable is not instance based
        /// </summary>
        public bool IsShared { get; private set; }
        /// <summary>
        /// Get the name of the member
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Get the type name of the member
        /// </summary>
        public string Type { get; private set; }
        #endregion

        /// <summary>
        /// Basic constructor
        /// </summary>
        /// <param name="field"></param>
        /// <param name="componentTest"></param>
        public MSILMemberDefinition(FieldDefinition field, bool componentTest)
        {
            // Without the component test, Exports and Imports stay null. Readers of members must
            // null-check them.
            if (componentTest)
            {
                // Create the list of imports/exports
                IExpDefinition[] exports;
                IImpDefinition[] imports;
                // Fill the imports/exports with default MEF stuff
                ComponentTools.GetImportsExports(field, out exports, out imports);
                // Create both lists
                Exports = exports.ToArray();
                Imports = imports.ToArray();
            }
            Name = field.Name;
            // Initially we would need a type
            Type = field.FieldType.FullName;
            // Static fields are shared rather than held per instance.
            IsShared = field.IsStatic;
        }
    }
}
