/*
 * Copies a method definition's signature, parameters, return type and flags into a read-only
 * method description that orders by signature and then by parameter count.
 */
using MEFEditor.ExtensionPoints;
using System;
using System.Linq;

namespace MEFEditor.Globals
{
    internal class InternalMethodInfo : IMethodInfo
    {
        #region IMethodInfo

        public string Signature { get; private set; }

        public IParametersInfo ParametersInfo { get; private set; }

        public string ReturnType { get; private set; }

        public bool IsVirtual { get; private set; }

        public bool IsConstructor { get; private set; }

        public bool IsStatic { get; private set; }

        public int CompareTo(IMethodInfo other)
        {
            // Equal signatures fall back to the parameter count, so for the same signature a
            // method with 2 parameters against one with 3 gives -1.
            int result = Signature.CompareTo(other.Signature);
            if(result != 0)
            {
                return result;
            }
            return ParametersInfo.Parameters.Count().CompareTo(other.ParametersInfo.Parameters.Count());            
        }

        #endregion

        public InternalMethodInfo(IMethodDefinition definition)
        {
            Signature = definition.RawName;
            ParametersInfo = getParametersInfo(definition);
            ReturnType = definition.ReturnType;
            IsVirtual = definition.IsVirtual;
            IsConstructor = definition.IsConstructor;
            IsStatic = definition.IsStatic;
        }

        private IParametersInfo getParametersInfo(IMethodDefinition definition)
        {            
            // Parameters come from the same definition as the other properties and are read once,
            // at construction.
            return new InternalParametersInfo(definition.Parameters);
        }
                
        public override string ToString()
        {
            return string.Format("Method: {0}, returns {1}", Signature, ReturnType);
        }
    }
}
