using EnvDTE;
using EnvDTE80;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.TypeSystem.MSIL;
using Mono.Cecil;

namespace MEFEditor.Globals.ObjectModel.Generation
{
    /// <summary>
    /// Export read from an Export attribute on a class, field or property. The contract is the
    /// attribute's contract argument, else the member's or class's type.
    /// </summary>
    public class ExpDefinition : ContractDefinition, IExpDefinition, IExport
    {
        readonly string _typeName;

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
            : base(attribute, memberName, cls)
        {
            _typeName = typeName;
        }

        public ExpDefinition(CustomAttribute attribute, TypeReference type, string memberName = null)
            : base(attribute, memberName)
        {
            _typeName = MSILTypeDefinition.TranslateName(type);
        }

        public string Contract
        {
            get { return getContract(_typeName); }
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
            get { return getAccessor("get_"); }
        }

        public IType ExportType
        {
            get { return findType(_contractType ?? _typeName); }
        }
    }
}
