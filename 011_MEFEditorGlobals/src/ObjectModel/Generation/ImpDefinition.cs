using System.ComponentModel.Composition;
using System.Linq;
using EnvDTE80;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.TypeSystem.Internals;
using MEFEditor.Globals.TypeSystem.MSIL;
using Mono.Cecil;

namespace MEFEditor.Globals.ObjectModel.Generation
{
    /// <summary>
    /// Import read from an Import or ImportMany attribute on a field or property. The contract is
    /// the attribute's contract argument, else the imported item's type.
    /// </summary>
    public class ImpDefinition : IImpDefinition, IImport, IImportTypeInfo
    {
        readonly string _contractName;
        readonly string _contractType;
        readonly string _memberName;
        readonly string[] _namespaces;
        readonly string _importType;
        string _itemType;
        string _metaDataType;
        InternalType _owner;

        public ImpDefinition(CodeAttribute2 attribute, CodeVariable2 variable)
            : this(attribute, variable.Type.AsFullName, variable.Name, variable.Parent as EnvDTE.CodeElement)
        {
        }

        public ImpDefinition(CodeAttribute2 attribute, CodeProperty2 property)
            : this(attribute, property.Type.AsFullName, property.Name, property.Parent as EnvDTE.CodeElement)
        {
        }

        ImpDefinition(CodeAttribute2 attribute, string typeName, string memberName, EnvDTE.CodeElement cls)
        {
            _importType = typeName;
            _memberName = memberName;
            _namespaces = NameResolving.GetNamespaces(cls);
            AllowMany = attribute.FullName == typeof(ImportManyAttribute).FullName;
            AllowDefault = ComponentTools.GetNamedArgument(attribute, "AllowDefault") == "true";
            NameResolving.ReadContract(ComponentTools.GetPositionalArguments(attribute), out _contractName, out _contractType);
            readItemType();
        }

        public ImpDefinition(CustomAttribute attribute, TypeReference type, string memberName = null)
        {
            _importType = MSILTypeDefinition.TranslateName(type);
            _memberName = memberName;
            _namespaces = new string[0];
            AllowMany = attribute.AttributeType.FullName == typeof(ImportManyAttribute).FullName;
            AllowDefault = attribute.Properties.Any(p => p.Name == "AllowDefault" && true.Equals(p.Argument.Value));
            NameResolving.ReadContract(attribute, out _contractName, out _contractType);
            readItemType();
        }

        /// <summary>
        /// The item of an ImportMany is the element of its array or the last generic argument of its
        /// collection; a Lazy item is unwrapped to its value type and metadata view.
        /// </summary>
        void readItemType()
        {
            _itemType = _importType;
            if (AllowMany)
            {
                if (_itemType.EndsWith("[]"))
                    _itemType = _itemType.Substring(0, _itemType.Length - 2);
                else
                {
                    var generic = GenericInfo.Create(_itemType);
                    if (generic != null && generic.Arguments.Length > 0)
                        _itemType = generic.Arguments.Last().Trim();
                }
            }
            var lazy = GenericInfo.Create(_itemType);
            if (lazy != null && lazy.Signature.StartsWith("System.Lazy<"))
            {
                IsItemLazy = true;
                _itemType = lazy.Arguments[0].Trim();
                if (lazy.Arguments.Length > 1)
                    _metaDataType = lazy.Arguments[1].Trim();
            }
        }

        /// <summary>
        /// Connects the import to the type that declares it, so its types and setter can be found.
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
                return resolve(_contractType ?? _itemType);
            }
        }

        public IImportTypeInfo ImportTypeInfo { get { return this; } }

        /// <summary>
        /// Setter of the importing member.
        /// </summary>
        public IMethodInfo Setter
        {
            get
            {
                if (_memberName == null || _owner == null)
                    return null;
                return _owner.GetOverloads("set_" + _memberName).FirstOrDefault();
            }
        }

        /// <summary>
        /// Member imports are satisfied after construction, so they are no prerequisities.
        /// </summary>
        public bool IsPrerequisity { get { return false; } }

        public bool AllowDefault { get; private set; }

        public bool AllowMany { get; private set; }

        public bool IsItemLazy { get; private set; }

        public IType ItemType { get { return findType(_itemType); } }

        public IType MetaDataType { get { return findType(_metaDataType); } }

        public IType ImportType { get { return findType(_importType); } }

        string resolve(string name)
        {
            return _owner == null ? name : NameResolving.Resolve(_owner.InternalAssembly, name, _namespaces);
        }

        IType findType(string name)
        {
            return _owner == null || name == null ? null : _owner.InternalAssembly.FindType(resolve(name));
        }
    }
}
