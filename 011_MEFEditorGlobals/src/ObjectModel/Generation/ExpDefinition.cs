using System.Collections.Generic;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.TypeSystem.Internals;
using MEFEditor.Globals.TypeSystem.MSIL;
using Mono.Cecil;

namespace MEFEditor.Globals.ObjectModel.Generation
{
    /// <summary>
    /// Export read from an Export attribute on a class, field or property. The contract is the
    /// attribute's contract argument, else the member's or class's type.
    /// </summary>
    public class ExpDefinition : IExpDefinition, IExport
    {
        readonly string _contractName;
        readonly string _contractType;
        readonly string _typeName;
        readonly string _memberName;
        readonly string[] _namespaces;
        InternalType _owner;

        public ExpDefinition(CodeAttribute2 attribute, CodeVariable2 variable)
            : this(attribute, variable.Type.AsFullName, variable.Name, variable.Parent as CodeElement)
        {
        }

        public ExpDefinition(CodeAttribute2 attribute, CodeProperty2 property)
            : this(attribute, property.Type.AsFullName, property.Name, property.Parent as CodeElement)
        {
        }

        public ExpDefinition(CodeAttribute2 attribute, CodeClass2 cls)
            : this(attribute, cls.FullName, null, cls as CodeElement)
        {
        }

        ExpDefinition(CodeAttribute2 attribute, string typeName, string memberName, CodeElement cls)
        {
            _typeName = typeName;
            _memberName = memberName;
            _namespaces = NameResolving.GetNamespaces(cls);
            NameResolving.ReadContract(ComponentTools.GetPositionalArguments(attribute), out _contractName, out _contractType);
        }

        public ExpDefinition(CustomAttribute attribute, TypeReference type, string memberName = null)
        {
            _typeName = MSILTypeDefinition.TranslateName(type);
            _memberName = memberName;
            _namespaces = new string[0];
            NameResolving.ReadContract(attribute, out _contractName, out _contractType);
        }

        /// <summary>
        /// Connects the export to the type that declares it, so its types and getter can be found.
        /// </summary>
        internal void Bind(InternalType owner)
        {
            _owner = owner;
        }

        public string Contract
        {
            get
            {
                if (_contractName != null)
                    return _contractName;
                return resolve(_contractType ?? _typeName);
            }
        }

        /// <summary>
        /// Export metadata is not read, so this is null.
        /// </summary>
        public IMetaExport Meta { get { return null; } }

        /// <summary>
        /// Getter of the exported member; null for a class export.
        /// </summary>
        public IMethodInfo Getter
        {
            get
            {
                if (_memberName == null || _owner == null)
                    return null;
                return _owner.GetOverloads("get_" + _memberName).FirstOrDefault();
            }
        }

        public IType ExportType
        {
            get { return findType(_contractType ?? _typeName); }
        }

        string resolve(string name)
        {
            return _owner == null ? name : NameResolving.Resolve(_owner.InternalAssembly, name, _namespaces);
        }

        IType findType(string name)
        {
            return _owner == null ? null : _owner.InternalAssembly.FindType(resolve(name));
        }
    }

    /// <summary>
    /// Helpers shared by exports and imports for reading contracts and resolving type names written
    /// in source.
    /// </summary>
    internal static class NameResolving
    {
        /// <summary>
        /// A string argument is the contract name, a typeof argument the contract type.
        /// </summary>
        internal static void ReadContract(string[] arguments, out string contractName, out string contractType)
        {
            contractName = contractType = null;
            foreach (var argument in arguments)
            {
                var text = argument.Trim();
                if (text.StartsWith("typeof("))
                    contractType = text.Substring(7, text.Length - 8).Trim();
                else if (contractName == null && contractType == null)
                    contractName = ComponentTools.ParseLiteral(text) as string;
            }
        }

        internal static void ReadContract(CustomAttribute attribute, out string contractName, out string contractType)
        {
            contractName = contractType = null;
            foreach (var argument in attribute.ConstructorArguments)
            {
                if (argument.Value is TypeReference)
                    contractType = MSILTypeDefinition.TranslateName(argument.Value as TypeReference);
                else if (contractName == null && contractType == null)
                    contractName = argument.Value as string;
            }
        }

        /// <summary>
        /// Enclosing namespaces of the class, innermost first, then the file's using namespaces.
        /// </summary>
        internal static string[] GetNamespaces(CodeElement cls)
        {
            var result = new List<string>();
            if (cls == null)
                return result.ToArray();
            var name = cls.FullName;
            for (int i = name.LastIndexOf('.'); i > 0; i = name.LastIndexOf('.', i - 1))
                result.Add(name.Substring(0, i));
            foreach (CodeElement element in cls.ProjectItem.FileCodeModel.CodeElements)
                if (element is CodeImport)
                    result.Add((element as CodeImport).Namespace);
            return result.ToArray();
        }

        /// <summary>
        /// The name as written when it is a known type, else the first namespace that makes it one.
        /// </summary>
        internal static string Resolve(IAssembly assembly, string name, string[] namespaces)
        {
            if (name == null || assembly.FindType(name) != null)
                return name;
            foreach (var ns in namespaces)
            {
                var candidate = ns + "." + name;
                if (assembly.FindType(candidate) != null)
                    return candidate;
            }
            return name;
        }
    }
}
