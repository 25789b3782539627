using MEFEditor.ExtensionPoints;
using System;
using EnvDTE80;

namespace MEFEditor.Globals.TypeSystem
{
    /// <summary>
    /// Stellt einen Memberdefinition System.Componentmodel.Composition
    /// zur verfügung.
    /// </summary>
    class UsrMemberDefinition : IMemberDefinition
    {
        /// <summary>
        /// Erstellt eine neue Instanz der <see cref="UsrMemberDefinition"/> Klasse.
        /// </summary>
        /// <param name="variable">
        /// Die <see cref="CodeVariable"/>, von der diese <see cref="UsrMemberDefinition"/>
        /// erstellt werden soll.
        /// </param>
        public UsrMemberDefinition(CodeVariable2 variable)
        {
            // The values are read once here and the setters are private, so this definition is a
            // snapshot and does not follow later edits to the field in the code model. A null
            // variable throws at this line.
            Name = variable.Name;
            IsShared = variable.IsShared;
            // The type is kept as its fully qualified name string rather than as the code model
            // object.
            Type = variable.Type.AsFullName;

            // Both arrays are stored exactly as returned, without copying.
            ComponentTools.GetImportsExports(variable, out IExpDefinition[] exports, out IImpDefinition[] imports);
            Exports = exports;
            Imports = imports;
        }

        /// <summary>
        /// A property is stored like a field: its value is kept under its name.
        /// </summary>
        public UsrMemberDefinition(CodeProperty2 property)
        {
            Name = property.Name;
            IsShared = property.IsShared;
            Type = property.Type.AsFullName;

            ComponentTools.GetImportsExports(property, out IExpDefinition[] exports, out IImpDefinition[] imports);
            Exports = exports;
            Imports = imports;
        }
        /// <summary>
        /// Ruft die Exporte die dieses <see cref="IComponentDefinition"/> anbietet ab.
        /// </summary>
        public IExpDefinition[] Exports { get; private set; }

        /// <summary>
        /// Ruft die Importe die dieses <see cref="IComponentDefinition"/> anbietet ab.
        /// </summary>
        public IImpDefinition[] Imports { get; private set; }

        /// <summary>
        /// Ruft einen <see cref="T:System.Boolean"/> Wert ab, der angibt, ob die Instanziierung
        /// des Members dem Singleton Pattern folgt, oder nicht.
        /// </summary>
        public bool IsShared { get; private set; }

        /// <summary>
        /// Ruft den Name dieses <see cref="IComponentDefinition"/> ab.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Ruft den Type dieses <see cref="IMemberDefinition"/> ab.
        /// </summary>
        public string Type { get; private set; }
    }
}
