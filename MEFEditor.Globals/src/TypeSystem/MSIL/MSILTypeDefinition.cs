/*
 * Wraps a Cecil TypeDefinition as a type definition. The constructor works out the name, static
 * flag and base types right away. When componentTest is set, it also collects the Export
 * attributes on the type itself. It then marks the type as a component if it has such exports, or
 * if any field has exports or imports. Method and member wrappers are built on first access and
 * kept. The dirty flag goes to every method wrapper. These types never load from data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ObjectModel.Generation;
using Mono.Cecil;
using IMemberDefinition = MEFEditor.ExtensionPoints.IMemberDefinition;

namespace MEFEditor.Globals.TypeSystem.MSIL
{
    /// <summary>
    /// Type definition read from a compiled assembly. Methods and members are read on first use.
    /// </summary>
    internal class MSILTypeDefinition : ITypeDefinition
    {
        TypeDefinition _type;
        bool _componentTest;
        bool _dirty;
        IMethodDefinition[] _methods;
        IMemberDefinition[] _members;

        public MSILTypeDefinition(TypeDefinition type, bool componentTest, bool dirty)
        {
            _type = type;
            _componentTest = componentTest;
            _dirty = dirty;
            RawName = TranslateName(type);
            // C# compiles a static class as abstract and sealed, and that is how it is detected
            // here.
            IsStatic = type.IsAbstract && type.IsSealed;

            // The base class comes first, then each implemented interface. An interface has no
            // BaseType in Cecil, so it lists only its interfaces.
            var bases = new List<string>();
            if (type.BaseType != null)
                bases.Add(TranslateName(type.BaseType));
            foreach (var implemented in type.Interfaces)
                bases.Add(TranslateName(implemented.InterfaceType));
            BaseTypes = bases.ToArray();

            if (componentTest)
            {
                var selfExports = new List<IExpDefinition>();
                // Each matching attribute gives one ExpDefinition without a member name, so its
                // contract falls back to this type's name.
                foreach (var attribute in type.CustomAttributes)
                    if (ComponentTools.ExportAttributes.Contains(attribute.AttributeType.FullName))
                        selfExports.Add(new ExpDefinition(attribute, type));
                // With no matches SelfExports stays null rather than empty, which the test below
                // relies on.
                if (selfExports.Count > 0)
                    SelfExports = selfExports.ToArray();
                // Reading Members here builds the field wrappers during construction. Only fields
                // are checked, not properties.
                IsComponent = SelfExports != null || Members.Any(m => m.Exports.Length > 0 || m.Imports.Length > 0);
            }
        }

        /// <summary>
        /// Name in the type system's format: "List<T>" for Cecil's "List`1", "A.B" for "A/B".
        /// </summary>
        internal static string TranslateName(TypeReference type)
        {
            // Example: a closed List`1 of System.String gives
            // "System.Collections.Generic.List<System.String>", with each argument translated
            // recursively.
            if (type is GenericInstanceType)
            {
                var instance = type as GenericInstanceType;
                var args = instance.GenericArguments.Select(TranslateName);
                return stripArity(instance.ElementType.FullName) + "<" + string.Join(",", args) + ">";
            }
            var name = stripArity(type.FullName);
            // An open definition gets its parameter names, e.g. Dictionary`2 becomes
            // "System.Collections.Generic.Dictionary<TKey,TValue>".
            if (type.HasGenericParameters)
                name += "<" + string.Join(",", type.GenericParameters.Select(p => p.Name)) + ">";
            return name;
        }

        static string stripArity(string name)
        {
            // Arity suffixes are removed anywhere in the name, and Cecil's nested-type separator
            // turns into a dot, so "A`1/B" becomes "A.B".
            return Regex.Replace(name, "`[0-9]+", "").Replace('/', '.');
        }

        public bool IsComponent { get; private set; }

        public string RawName { get; private set; }

        public string Alias { get { return null; } }

        public bool IsStatic { get; private set; }

        public string[] BaseTypes { get; private set; }

        public IExpDefinition[] SelfExports { get; private set; }

        public IDependency[] Dependencies { get { return null; } }

        public IMethodDefinition[] MethodDefinitions
        {
            get
            {
                if (_methods == null)
                    _methods = _type.Methods.Select(m => (IMethodDefinition)new MSILMethodDefinition(m, _dirty)).ToArray();
                return _methods;
            }
        }

        public IMemberDefinition[] Members
        {
            get
            {
                // Only fields become members, and each one is told whether to test for component
                // attributes.
                if (_members == null)
                    _members = _type.Fields.Select(f => (IMemberDefinition)new MSILMemberDefinition(f, _componentTest)).ToArray();
                return _members;
            }
        }

        public bool PreloadRoutines(ITypeLoadingConnector connector, IAssembly assembly)
        {
            return true;
        }

        /// <summary>
        /// Every data object is declined, and DirectLoad throws for any call.
        /// </summary>
        public bool CanLoadFrom(object data)
        {
            return false;
        }

        public void DirectLoad(IExecInfo info, object data)
        {
            throw new NotSupportedException("MSIL types cannot be loaded from data");
        }
    }
}
