/*
 * Describes a user class from the Visual Studio code model as a type definition, reading its raw
 * name, static flag, methods and single base class once in the constructor. Each CodeFunction2
 * member becomes a method definition. The base class is registered as a dependency in the owning
 * project's type system, so fireReload runs when the base's type entries are removed or its
 * signature gets a ticket.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEFEditor.ExtensionPoints;
using EnvDTE;
using EnvDTE80;

namespace MEFEditor.Globals
{
    internal class UsrClassTypeDefinition : ITypeDefinition
    {
        public UsrClassTypeDefinition(string rawName, CodeClass2 codeClass, Action fireReload, IComponentInfo compInfo)
        {
            var project = CodeModelManager.GetProject(codeClass.ProjectItem.ContainingProject);
            Assembly = project;
            RawName = rawName;
            // IsShared is the code model's flag for a static class.
            IsStatic = codeClass.IsShared;
            var methods = new List<UsrMethodDefinition>();
            // Only function members are kept; properties, fields and other member kinds are
            // ignored.
            foreach(var member in codeClass.Members)
            {
                if(member is CodeFunction2)
                {
                    methods.Add(new UsrMethodDefinition(member as CodeFunction2));
                }
            }
            foreach(var baseElement in codeClass.Bases)
            {
                if(baseElement is CodeClass2)
                {
                    // Only one class base is accepted; a second one throws.
                    if(BaseType != null)
                    {
                        throw new NotSupportedException("multiple inheritance is not supported");
                    }
                    var baseClass = baseElement as CodeClass2;
                    BaseType = baseClass.FullName;
                    // The manager fires this handler once and then forgets it.
                    project.TypeSystemManager.AddDependency(BaseType, fireReload);
                }
                if(baseElement is CodeInterface2)
                {
                    throw new NotImplementedException("zpracovani interface");
                }
            }
            MethodDefinitions = methods.ToArray();
            ComponentInfo = compInfo;
        }

        #region ITypeDefinition

        public string RawName { get; private set; }

        public string Alias
        {
            get 
            {
                return null;
            }
        }

        public bool IsStatic { get; private set; }

        /// <summary>
        /// There is nothing to preload, so this always reports success.
        /// </summary>
        public bool PreloadRoutines(IErrorReporter reporter, IAssembly assembly)
        {
            return true;
        }

        public IMethodDefinition[] MethodDefinitions { get; private set; }

        public IMemberDefinition[] Members { get; private set; }

        public string BaseType { get; private set; }

        public string[] Interfaces { get; private set; }

        public string[] SupportedLoadTypes
        {
            get 
            {
                return null;
            }
        }

        public IAssembly Assembly { get; private set; }

        /// <summary>
        /// Direct loading is not offered: there are no load types, CanLoadFrom returns false and
        /// this method does nothing.
        /// </summary>
        public void DirectLoad(IExecInfo info, object data)
        {            
        }

        public bool CanLoadFrom(string type)
        {
            return false;
        }

        public IComponentInfo ComponentInfo { get; private set; }

        #endregion
    }
}
