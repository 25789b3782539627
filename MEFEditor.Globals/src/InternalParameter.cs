using EnvDTE;
using EnvDTE80;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals
{
    /// <summary>
    /// Parameter of a source code method, read from the code model.
    /// </summary>
    internal class InternalParameter : IParameter
    {
        public InternalParameter(CodeParameter2 parameter)
        {
            Name = parameter.Name;
            Type = parameter.Type.AsFullName;
            var kind = parameter.ParameterKind;
            IsOutput = (kind & vsCMParameterKind.vsCMParameterKindOut) != 0;
            IsRef = (kind & vsCMParameterKind.vsCMParameterKindRef) != 0;
            IsParam = (kind & vsCMParameterKind.vsCMParameterKindParamArray) != 0;
        }

        public string Name { get; private set; }

        public string Type { get; private set; }

        /// <summary>
        /// Default values are not read from source, so this is null.
        /// </summary>
        public IInvokeInfo DefaultValueInstructions { get { return null; } }

        public bool IsOutput { get; private set; }

        public bool IsRef { get; private set; }

        public bool IsParam { get; private set; }
    }
}
