/*
 * Copies a Mono.Cecil parameter definition into the editor's parameter interface, fixing name,
 * type name and passing flags once in the constructor; the private setters leave them read-only
 * afterwards.
 */
using System;
using System.Linq;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.TypeSystem.Internals;
using Mono.Cecil;

namespace MEFEditor.Globals.TypeSystem.MSIL
{
    /// <summary>
    /// Parameter read from Mono.Cecil metadata. Its type is Cecil's full type name, and no default
    /// value instructions are provided.
    /// </summary>
    internal class MSILParameter : IParameter
    {
        string _Name;
        public string Name
        {
            get { return _Name; }
            private set { _Name = value; }
        }

        string _Type;
        public string Type
        {
            get { return _Type; }
            private set { _Type = value; }
        }

        public IInvokeInfo DefaultValueInstructions
        {
            get { return null; }
        }

        bool _IsOutput;
        public bool IsOutput
        {
            get { return _IsOutput; }
            private set { _IsOutput = value; }
        }

        bool _IsRef;
        public bool IsRef
        {
            get { return _IsRef; }
            private set { _IsRef = value; }
        }

        bool _IsParam;
        public bool IsParam
        {
            get { return _IsParam; }
            private set { _IsParam = value; }
        }

        public MSILParameter(ParameterDefinition paramDef)
        {
            Name = paramDef.Name;
            // For a by-reference parameter Cecil's full name carries a trailing ampersand, e.g.
            // "System.Int32&" for a ref int.
            Type = paramDef.ParameterType.FullName;
            IsOutput = paramDef.IsOut;
            // Out parameters are also by-reference in metadata, so excluding IsOut keeps the flags
            // exclusive: out int gives IsOutput true and IsRef false, ref int gives IsRef true.
            IsRef = paramDef.ParameterType.IsByReference && !paramDef.IsOut;
            // C# params arrays are marked in metadata by this attribute, matched here by its full
            // type name.
            IsParam = paramDef.CustomAttributes.Any(a => a.AttributeType.FullName == "System.ParamArrayAttribute");
        }
    }
}
