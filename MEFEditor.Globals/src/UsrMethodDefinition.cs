/*
 * Builds the editor's description of a method from a function in the Visual Studio source code
 * model (EnvDTE), for methods in the user's projects. The constructor reads the flags, access
 * level and return type. It then creates a UsrInvokeInfo and keeps its first dependency, and wraps
 * each parameter. Only when componentCheck is set does it ask ComponentTools for composition-point
 * arguments and importing-constructor status. Last, it collects the namespaces imported in the
 * function's file. Generic methods are rejected with NotImplementedException before any of this is
 * built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.TypeSystem.Internals;
using EnvDTE80;
using EnvDTE;

namespace MEFEditor.Globals
{
    /// <summary>
    /// Reprezentuje internalni definici metody
    /// </summary>
    internal class UsrMethodDefinition : IMethodDefinition
    {
        /// <summary>
        /// True pokud je volani bez parametru
        /// </summary>
        internal readonly bool IsParamLessCtor;

        /// <summary>
        /// Zavislost invoke
        /// </summary>
        internal readonly IDependency InvokeDependency;

        /// <summary>
        /// True for a constructor marked with ImportingConstructorAttribute
        /// </summary>
        internal readonly bool IsImportingConstructor;

        public UsrMethodDefinition(CodeFunction2 function, bool componentCheck)
        {            
            RawName = getRawName(function.FullName);
            IsStatic = function.IsShared;
            IsVirtual = function.CanOverride;
            IsOverride = (function.OverrideKind & vsCMOverrideKind.vsCMOverrideKindOverride) != 0;
            IsConstructor = function.FunctionKind == vsCMFunction.vsCMFunctionConstructor;
            // Only an exact Public value maps to Public. Any value with the project or
            // assembly-or-family bit set maps to Internal, and everything else maps to Private.
            if (function.Access == vsCMAccess.vsCMAccessPublic)
                Access = Access.Public;
            else if ((function.Access & (vsCMAccess.vsCMAccessProject | vsCMAccess.vsCMAccessAssemblyOrFamily)) != 0)
                Access = Access.Internal;
            else
                Access = Access.Private;

            if (function.IsGeneric)
                throw new NotImplementedException("Zpracovani generickych udaju");

            ReturnType = function.Type.AsFullName;

            // An empty return type name is replaced with "void".
            if (ReturnType == "")
                ReturnType = "void";

            InvokeInfo = new UsrInvokeInfo(function.Language, function as CodeElement);
            // Takes the first dependency of the invoke info, so UsrInvokeInfo must supply at least
            // one, or indexing throws.
            InvokeDependency = InvokeInfo.Dependencies[0];
            var parameters = new List<IParameter>();
            foreach (CodeParameter2 param in function.Parameters)
            {
                parameters.Add(new InternalParameter(param));
            }
            Parameters = parameters.ToArray();
            // Only a constructor with zero parameters is flagged, and ordinary methods never are.
            if (IsConstructor && Parameters.Length == 0)
                IsParamLessCtor = true;
            else
                IsParamLessCtor = false;
            // Without componentCheck, CompositionPointArguments stays null and
            // IsImportingConstructor stays false.
            if(componentCheck) CompositionPointArguments = ComponentTools.GetCompositionPointArgs(function);
            if(componentCheck) IsImportingConstructor = IsConstructor && ComponentTools.IsImportingConstructor(function);


            setAvailableNamespaces(function as CodeElement);
        }

        private void setAvailableNamespaces(CodeElement element)
        {
            // Only CodeImport items among the file's top-level code elements are read. Each
            // contributes its Namespace, in file order.
            FileCodeModel model = element.ProjectItem.FileCodeModel;
            List<string> imports = new List<string>();
            foreach(var item in model.CodeElements)
            {
                if (!(item is CodeImport))
                    continue;

                CodeImport import = item as CodeImport;
                imports.Add(import.Namespace);
            }
            AvailableNamespaces = imports.ToArray();
        }

        private string getRawName(string fullname)
        {
            // Keeps the text after the last dot, so "Ns.Type.Method" gives "Method". A name with
            // no dot is kept whole, because LastIndexOf returns -1 and Substring(0) takes
            // everything.
            int index = fullname.LastIndexOf('.');
            return fullname.Substring(index + 1);
        }

        #region IMethodDefinition

        public Access Access { get; private set; }

        public bool IsStatic { get; private set; }

        public bool IsVirtual { get; private set; }

        public bool IsOverride { get; private set; }
        
        public string RawName { get; private set; }
        
        public string ReturnType { get; private set; }

        public IParameter[] Parameters { get; private set; }
        
        public IInvokeInfo InvokeInfo { get; private set; }
        
        public bool IsConstructor { get; private set; }
        
        public IArgumentInfo[] CompositionPointArguments { get; private set; }

        public string[] AvailableNamespaces { get; private set; }

        #endregion
    }
}
