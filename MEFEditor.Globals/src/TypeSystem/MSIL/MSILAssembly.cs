/*
 * Loads a compiled assembly from disk through Mono.Cecil and exposes its types to the editor's
 * type system. The constructor reads the assembly, records a file dependency on its path, and
 * takes the main module's types. It then wraps each type in an MSILTypeDefinition, registers it in
 * its own TypesManager, and turns the types flagged as components into Component objects. Type and
 * rawname lookups ask the runtime services first and fall back to this assembly's TypesManager,
 * while the NonRecursive methods ask the TypesManager only.
 */
using System.Collections.Generic;
using System.Linq;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.TypeSystem.Internals;
using Mono.Cecil;
using MEFEditor.Globals.ComponentModel;

namespace MEFEditor.Globals.TypeSystem.MSIL
{
    /// <summary>
    /// Reprezentuje MSIL knihovnu
    /// </summary>
    internal class MSILAssembly : IInternalAssembly
    {
        // vsechny definice typu obsazanych v tomto assembly
        Mono.Collections.Generic.Collection<TypeDefinition> _assemblyTypes;

        public MSILAssembly(string path, bool componentTest, bool dirty)
        {
            AssemblyDefinition assembly = AssemblyDefinition.ReadAssembly(path);
            Dependencies = new IDependency[] { ChangesHandling.FileSystemChanges.GetFileDependency(path) };
            Name = assembly.FullName;
            Log.Message("Loading MSIL assembly {0}", Name);
            _assemblyTypes = assembly.MainModule.Types;
            // The TypesManager must exist before loadTypeDefinitions runs, because that method
            // registers every definition into it.
            TypesManager = new TypesManager(this, false);
            loadTypeDefinitions(componentTest, dirty);
        }

        #region IAssemlby

        /// <summary>
        /// Nazev assembly
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Najde typ podle celeho jmena
        /// </summary>
        /// <param name="fullName">Cele jmeno typu - format: &lt;namespace&gt;.&lt;name&gt;</param>
        public IType FindType(string fullName)
        {
            return FindTypeInternal(fullName);
        }

        /// <summary>
        /// Odkazovana assembly
        /// </summary>
        public IAssembly[] References { get; private set; }

        /// <summary>
        /// Komponenty vyskytujici se v assembly
        /// </summary>
        public Component[] Components { get; private set; }

        IType[] IAssembly.Components
        {
            // Exposes each component's Type through the IAssembly interface, which expects IType
            // values rather than Component objects.
            get { return Components.Select(c => (IType)c.Type).ToArray(); }
        }

        public IType NonRecursiveFindType(string fullname)
        {
            return TypesManager.FindType(fullname);
        }

        public string NonRecursiveGetRawname(string signature)
        {
            return TypesManager.GetRawname(signature);
        }

        /// <summary>
        /// Manazer typu
        /// </summary>
        public TypesManager TypesManager { get; private set; }

        #endregion
        #region IInternalAssembly

        /// <summary>
        /// Vyhleda intern type na zaklade jeho nazvu
        /// </summary>
        /// <param name="fullName">Muze byt ve fromatu signature, fullname i rawname</param>
        /// <returns>Null pokud nenajde</returns>
        public InternalType FindTypeInternal(string fullName)
        {
            // A type known to the runtime services wins over a type of the same name defined in
            // this assembly.
            var type = Services.Runtime.FindTypeInternal(fullName);
            if (type == null)
                type = TypesManager.FindType(fullName);
            return type;
        }

        /// <summary>
        /// Ziska rawname typu
        /// </summary>
        public string GetRawname(string signature)
        {
            // Same precedence as FindTypeInternal: the runtime's rawname is used, and the local
            // TypesManager is asked only when the runtime returns null.
            var name = Services.Runtime.GetRawname(signature);
            if (name == null)
                name = TypesManager.GetRawname(signature);
            return name;
        }
        #endregion

        #region Helpers
        void loadTypeDefinitions(bool componentTest, bool dirty)
        {
            List<MSILTypeDefinition> components = new List<MSILTypeDefinition>();
            foreach (TypeDefinition typeDef in _assemblyTypes)
            {
                // In dirty mode non-public types are skipped entirely, so they are neither
                // registered nor reported as components.
                if (dirty && !typeDef.IsPublic)
                    continue;

                MSILTypeDefinition def = new MSILTypeDefinition(typeDef.Resolve(), componentTest, dirty);                
                if(def.IsComponent)
                    components.Add(def);
                TypesManager.AddDefinition(def);
            }

            var comps = new List<Component>();
            // Components are resolved in a second pass, after every definition of the module is
            // registered. Each one is looked up by its RawName in the TypesManager and then
            // wrapped as a Component.
            foreach(var def in components)
            {
                var type = TypesManager.FindType(def.RawName);
                comps.Add(new Component(type));
            }
            Components = comps.ToArray();
        }
        #endregion


        /// <summary>
        /// Holds a single entry, the file-system dependency on the assembly's path created in the
        /// constructor.
        /// </summary>
        public IDependency[] Dependencies { get; private set; }
    }
}
