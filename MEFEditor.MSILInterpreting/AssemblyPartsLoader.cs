/*
 * Reads an assembly file with Mono.Cecil and wraps each type that ComponentTools accepts as a
 * component in an MSILTypeComponent. AssemblyPartsLoader reads the assembly once, in its
 * constructor. GetComponents then walks the main module's types and builds one wrapper for each
 * accepted type. Each wrapper works out its self export, exports and imports once, when it is
 * built. It has no instance, composition points or editations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Primitives;
using System.Security.Policy;
using MEFEditor.Globals;
using Mono.Cecil;

namespace MEFEditor.MSILInterpreting
{
    /// <summary>
    /// Loads assembly parts.
    /// </summary>
    public class AssemblyPartsLoader : IDisposable
    {
        private AppDomain _currentAd;
        private AssemblyDefinition _assembly;
        public AssemblyPartsLoader(string loadedFile, string assemblyPath)
        {
            _currentAd = AppDomain.CurrentDomain;
            // The file is read eagerly, so a missing or unreadable file makes the constructor
            // throw.
            _assembly = AssemblyDefinition.ReadAssembly(loadedFile);
        }

        /// <summary>
        /// Gets the components.
        /// </summary>
        /// <returns>An array of components.</returns>
        public IComponent[] GetComponents()
        {
            // Cecil's Types collection holds only top-level types, so nested types never become
            // components here.
            var loadedTypes = _assembly.MainModule.Types;
            List<IComponent> components = new List<IComponent>();
            foreach (TypeDefinition t in loadedTypes)
            {
                if (!ComponentTools.IsComponent(t))
                    continue;
                // Each call creates new wrappers, so repeated calls return distinct component
                // objects for the same types.
                components.Add(new MSILTypeComponent(t));
            }
            return components.ToArray();
        }

        /// <inheritdoc/>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Represents a type component in MSIL.
    /// </summary>
    internal class MSILTypeComponent : IComponent, IComposable
    {
        private TypeDefinition _type;

        public MSILTypeComponent(TypeDefinition type)
        {
            _type = type;

            // These values are computed once from the Cecil type and are not refreshed afterwards.
            SelfExport = ComponentTools.GetSelfExport(_type);
            Exports = ComponentTools.GetExports(_type);
            Imports = ComponentTools.GetImports(_type);
        }

        /// <inheritdoc/>
        public ExportDefinition[] Exports { get; private set; }
        /// <inheritdoc/>
        public ImportDefinition[] Imports { get; private set; }
        /// <inheritdoc/>
        public ExportDefinition SelfExport { get; private set; }
        /// <inheritdoc/>
        public IInstance Instance => null;
        /// <inheritdoc/>
        public IFuncCall[] CompositionPoints => null;
        /// <inheritdoc/>
        public IEditation[] Editations => null;

        /// <inheritdoc/>
        public void AddParent(IComponentsContainer container)
        {
            // The container is not kept; only the flag is set, and nothing here clears it.
            IsChild = true;
        }

        /// <inheritdoc/>
        public void RemoveParent(IComponentsContainer container)
        {
            throw new NotImplementedException();
        }

        /// <inheritdoc/>
        public bool IsChild { get; private set; }

        /// <inheritdoc/>
        public ComposableDescription[] Description
        {
            get
            {
                // A new array is built on every read, with a single entry holding the type's
                // string form.
                return new ComposableDescription[] {
                    new ComposableDescription("ToString", _type.ToString())
                };
            }
        }
    }
}
