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
    /// Contract of an export or import and the member it is on; type names written in source are
    /// resolved through the type that declares it.
    /// </summary>
    public abstract class ContractDefinition
    {
        readonly string _contractName;
        protected readonly string _contractType;
        readonly string _memberName;
        readonly string[] _namespaces;
        InternalType _owner;

        protected ContractDefinition(CodeAttribute2 attribute, string memberName, CodeElement cls)
        {
            _memberName = memberName;
            _namespaces = getNamespaces(cls);
            readContract(ComponentTools.GetPositionalArguments(attribute), out _contractName, out _contractType);
        }

        protected ContractDefinition(CustomAttribute attribute, string memberName)
        {
            _memberName = memberName;
            _namespaces = new string[0];
            readContract(attribute, out _contractName, out _contractType);
        }

        /// <summary>
        /// Connects the definition to the type that declares it, so its types and accessors can be found.
        /// </summary>
        internal void Bind(InternalType owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// The contract name, else the contract type, else the given type.
        /// </summary>
        protected string getContract(string typeName)
        {
            if (_contractName != null)
                return _contractName;
            return resolve(_contractType ?? typeName);
        }

        protected IMethodInfo getAccessor(string prefix)
        {
            if (_memberName == null || _owner == null)
                return null;
            return _owner.GetOverloads(prefix + _memberName).FirstOrDefault();
        }

        protected IType findType(string name)
        {
            return _owner == null || name == null ? null : _owner.InternalAssembly.FindType(resolve(name));
        }

        /// <summary>
        /// The name as written when it is a known type, else the first namespace that makes it one.
        /// </summary>
        string resolve(string name)
        {
            if (_owner == null || name == null || _owner.InternalAssembly.FindType(name) != null)
                return name;
            foreach (var ns in _namespaces)
            {
                var candidate = ns + "." + name;
                if (_owner.InternalAssembly.FindType(candidate) != null)
                    return candidate;
            }
            return name;
        }

        /// <summary>
        /// A string argument is the contract name, a typeof argument the contract type.
        /// </summary>
        static void readContract(string[] arguments, out string contractName, out string contractType)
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

        static void readContract(CustomAttribute attribute, out string contractName, out string contractType)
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
        static string[] getNamespaces(CodeElement cls)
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
    }
}
