using System.ComponentModel.Composition;
using System.Linq;
using EnvDTE80;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.TypeSystem.MSIL;
using Mono.Cecil;

namespace MEFEditor.Globals.ObjectModel.Generation
{
    /// <summary>
    /// Import read from an Import or ImportMany attribute on a field or property. The contract is
    /// the attribute's contract argument, else the imported item's type.
    /// </summary>
    public class ImpDefinition : ContractDefinition, IImpDefinition, IImport, IImportTypeInfo
    {
        readonly string _importType;
        string _itemType;
        string _metaDataType;

        public ImpDefinition(CodeAttribute2 attribute, CodeVariable2 variable)
            : this(attribute, variable.Type.AsFullName, variable.Name, variable.Parent as EnvDTE.CodeElement)
        {
        }

        public ImpDefinition(CodeAttribute2 attribute, CodeProperty2 property)
            : this(attribute, property.Type.AsFullName, property.Name, property.Parent as EnvDTE.CodeElement)
        {
        }

        ImpDefinition(CodeAttribute2 attribute, string typeName, string memberName, EnvDTE.CodeElement cls)
            : base(attribute, memberName, cls)
        {
            _importType = typeName;
            AllowMany = attribute.FullName == typeof(ImportManyAttribute).FullName;
            AllowDefault = ComponentTools.GetNamedArgument(attribute, "AllowDefault") == "true";
            readItemType();
        }

        public ImpDefinition(CustomAttribute attribute, TypeReference type, string memberName = null)
            : base(attribute, memberName)
        {
            _importType = MSILTypeDefinition.TranslateName(type);
            AllowMany = attribute.AttributeType.FullName == typeof(ImportManyAttribute).FullName;
            AllowDefault = attribute.Properties.Any(p => p.Name == "AllowDefault" && true.Equals(p.Argument.Value));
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

        public string Contract
        {
            get { return getContract(_itemType); }
        }

        public IImportTypeInfo ImportTypeInfo { get { return this; } }

        /// <summary>
        /// Setter of the importing member.
        /// </summary>
        public IMethodInfo Setter
        {
            get { return getAccessor("set_"); }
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
    }
}
