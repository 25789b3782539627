/*
 * Copies a method parameter for one type, keeping its name, default value instructions and out,
 * ref and params flags unchanged, while its type name is translated by the type's TypeSystemInfo.
 */
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.TypeSystem.Primitives;

namespace MEFEditor.Globals.TypeSystem.Internals
{
    /// <summary>
    /// Parameter of a type's method, with its type translated through the type's generic arguments.
    /// </summary>
    internal class Parameter : IParameter
    {
        public Parameter(IParameter parameter, TypeSystemInfo typeInfo)
        {
            Name = parameter.Name;
            // Only the type name is translated, because it may name a generic parameter of the
            // declaring type.
            Type = typeInfo.TranslateTypeName(parameter.Type);
            DefaultValueInstructions = parameter.DefaultValueInstructions;
            IsOutput = parameter.IsOutput;
            IsRef = parameter.IsRef;
            IsParam = parameter.IsParam;
        }

        public string Name { get; private set; }

        public string Type { get; private set; }

        public IInvokeInfo DefaultValueInstructions { get; private set; }

        public bool IsOutput { get; private set; }

        public bool IsRef { get; private set; }

        public bool IsParam { get; private set; }
    }
}
