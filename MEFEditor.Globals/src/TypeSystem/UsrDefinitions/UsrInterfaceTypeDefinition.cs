/*
 * Builds a minimal definition of an interface from the code model. It records the raw name, marks
 * the interface as non-static, and holds one ElementChange dependency on the interface element.
 * MethodDefinitions, Members, BaseTypes, SelfExports and Alias are never assigned, so they stay
 * null. PreloadRoutines reports success, CanLoadFrom returns false, and DirectLoad throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.DependencyHandling;

namespace MEFEditor.Globals.TypeSystem.UsrDefinitions
{
    internal class UsrInterfaceTypeDefinition : ITypeDefinition
    {
        List<IDependency> _dependencies = new List<IDependency>();
        bool _hasParamLessCtor = false;
        public UsrInterfaceTypeDefinition(string rawName, EnvDTE80.CodeInterface2 interf)
        {
            RawName = rawName;
            IsStatic = false;

            // The interface uses an ElementChange dependency, while the class definition uses an
            // ElementHierarchy dependency.
            addDependency(DependencyManager.CreateDependency("UsrInterfaceTypeDefinition invalidator",
                                                              DependencyType.ElementChange, interf));
            var project = CodeModelManager.GetProject(interf.ProjectItem.ContainingProject);

            // The array is copied here, so later calls to addDependency would not change
            // Dependencies.
            Dependencies = _dependencies.ToArray();
        }
        void addDependency(IDependency dependency)
        {
            _dependencies.Add(dependency);
        }
        IExpDefinition[] _SelfExports;
        public IExpDefinition[] SelfExports
        {
            get { return _SelfExports; }
            private set { _SelfExports = value; }
        }

        IDependency[] _Dependencies;
        public IDependency[] Dependencies
        {
            get { return _Dependencies; }
            private set { _Dependencies = value; }
        }

        string _RawName;
        public string RawName
        {
            get { return _RawName; }
            private set { _RawName = value; }
        }

        string _Alias;
        public string Alias
        {
            get { return _Alias; }
            private set { _Alias = value; }
        }

        bool _IsStatic;
        public bool IsStatic
        {
            get { return _IsStatic; }
            private set { _IsStatic = value; }
        }

        public bool PreloadRoutines(ITypeLoadingConnector connector, IAssembly assembly)
        {
            return true;
        }

        IMethodDefinition[] _MethodDefinitions;
        public IMethodDefinition[] MethodDefinitions
        {
            get { return _MethodDefinitions; }
            private set { _MethodDefinitions = value; }
        }

        IMemberDefinition[] _Members;
        public IMemberDefinition[] Members
        {
            get { return _Members; }
            private set { _Members = value; }
        }

        string[] _BaseTypes;
        public string[] BaseTypes
        {
            get { return _BaseTypes; }
            private set { _BaseTypes = value; }
        }

        /// <summary>
        /// Loading from data is not supported: this throws NotImplementedException, and CanLoadFrom
        /// always returns false.
        /// </summary>
        public void DirectLoad(IExecInfo info, object data)
        {
            throw new NotImplementedException();
        }

        public bool CanLoadFrom(object data)
        {
            return false;
        }
    }
}
