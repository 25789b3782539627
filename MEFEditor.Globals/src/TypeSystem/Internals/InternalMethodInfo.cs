/*
 * Turns a method definition into method metadata seen from a concrete type. The return type and
 * the parameters are translated through a TypeSystemInfo, so generic parameter names become the
 * type's actual arguments; the remaining flags are copied unchanged. CompareTo orders methods
 * first by signature and then by parameter count.
 */
using System;
using System.Linq;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.TypeSystem.Primitives;

namespace MEFEditor.Globals.TypeSystem.Internals
{
    internal class InternalMethodInfo : IMethodInfo
    {
        string _Signature;
        public string Signature
        {
            get { return _Signature; }
            private set { _Signature = value; }
        }

        IParametersInfo _ParametersInfo;
        public IParametersInfo ParametersInfo
        {
            get { return _ParametersInfo; }
            private set { _ParametersInfo = value; }
        }

        string _ReturnType;
        public string ReturnType
        {
            get { return _ReturnType; }
            private set { _ReturnType = value; }
        }

        bool _IsVirtual;
        public bool IsVirtual
        {
            get { return _IsVirtual; }
            private set { _IsVirtual = value; }
        }

        public InternalMethodInfo(IMethodDefinition definition, TypeSystemInfo typeInfo)
        {
            Signature = definition.RawName;
            // The parameters get the same TypeSystemInfo, so their types are translated the same
            // way as the return type.
            ParametersInfo = new InternalParametersInfo(definition.Parameters, typeInfo);
            // For example, if the type maps parameter "T" to "System.String", a return type of "T"
            // becomes "System.String"; names that are not in the map pass through unchanged.
            ReturnType = typeInfo.TranslateTypeName(definition.ReturnType);
            // Only an empty string is rejected here; a null return type passes this check.
            if (ReturnType == "")
                throw new ArgumentException("definition.ReturnType cannot be empty");
            IsVirtual = definition.IsVirtual;
            IsConstructor = definition.IsConstructor;
            IsStatic = definition.IsStatic;
            Access = definition.Access;
        }

        public Access Access { get; private set; }

        bool _IsConstructor;
        public bool IsConstructor
        {
            get { return _IsConstructor; }
            private set { _IsConstructor = value; }
        }

        public int CompareTo(IMethodInfo other)
        {
            var sigComp = Signature.CompareTo(other.Signature);
            if (sigComp != 0)
                return sigComp;
            // For example, two methods with the same signature and one and two parameters sort in
            // that order; equal signatures with equal parameter counts compare as 0 even when the
            // parameter types differ.
            return ParametersInfo.Parameters.Count().CompareTo(other.ParametersInfo.Parameters.Count());
        }
        public override string ToString()
        {
            return string.Format("Method: {0}, returns {1}", Signature, ReturnType);
        }

        bool _IsStatic;
        public bool IsStatic
        {
            get { return _IsStatic; }
            private set { _IsStatic = value; }
        }
    }
}
