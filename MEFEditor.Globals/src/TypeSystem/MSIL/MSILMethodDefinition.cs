/*
 * Copies a Mono.Cecil method definition into the editor's IMethodDefinition form when the
 * constructor runs. It reads the name, the full name of the return type, the static, virtual and
 * constructor flags, the access level, the invoke information and the wrapped parameters.
 */
using System.Collections.Generic;
using System.Linq;
using MEFEditor.ExtensionPoints;
using Mono.Cecil;

namespace MEFEditor.Globals.TypeSystem.MSIL
{
    /// <summary>
    /// Reprezentuje internalni definici metody pro MSIL knihovny
    /// </summary>
    internal class MSILMethodDefinition : IMethodDefinition
    {
        public MSILMethodDefinition(MethodDefinition methodDef, bool dirty)
        {
            RawName = methodDef.Name;
            ReturnType = methodDef.ReturnType.FullName;
            IsStatic = methodDef.IsStatic;
            IsVirtual = methodDef.IsVirtual;
            IsConstructor = methodDef.IsConstructor;
            // Only assembly and family-or-assembly visibility map to Internal. Protected-only and
            // private methods both end up as Private.
            Access = methodDef.IsPublic ? Access.Public : methodDef.IsAssembly || methodDef.IsFamilyOrAssembly ? Access.Internal : Access.Private;

            // In dirty mode the invoke info is created without the method definition, so nothing
            // about the method body is passed on.
            if(dirty)
                InvokeInfo = new MSILInvokeInfo();
            else
                InvokeInfo = new MSILInvokeInfo(methodDef);

            List<MSILParameter> parameters = new List<MSILParameter>();
            // Parameters keep the order in which Cecil lists them.
            foreach (ParameterDefinition param in methodDef.Parameters)
            {
                parameters.Add(new MSILParameter(param));
            }
            Parameters = parameters.ToArray();
        }
        #region IMethodDefinition

        public Access Access { get; private set; }

        public string RawName { get; private set; }

        public string ReturnType { get; private set; }

        public IArgumentInfo[] CompositionPointArguments { get; private set; }

        public bool IsStatic { get; private set; }

        public bool IsVirtual { get; private set; }

        public bool IsOverride { get; private set; }

        public bool IsConstructor { get; private set; }

        public IParameter[] Parameters { get; private set; }

        public IInvokeInfo InvokeInfo { get; private set; }

        public string[] AvailableNamespaces
        {
            // Always null for MSIL methods.
            get { return null; }
        }
        #endregion
    }
}
