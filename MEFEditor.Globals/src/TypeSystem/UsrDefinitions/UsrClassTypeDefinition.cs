/*
 * Builds the definition of a class from the live code model. The constructor records a hierarchy
 * dependency on the class and walks its members, turning functions into method definitions (each
 * adds its invoke dependency) and fields and properties into member definitions. It then collects
 * the class and interface bases and, for a non-static class with no constructor, adds a native
 * parameterless one. When componentCheck is true, the self exports are read from the class as
 * well. The hooks for loading from data are no-ops, and PreloadRoutines reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.DependencyHandling;
using MEFEditor.Globals.CacheSystem;

namespace MEFEditor.Globals.TypeSystem.UsrDefinitions
{
    internal class UsrClassTypeDefinition : ITypeDefinition
    {
        /// <summary>
        /// Starts with the class's hierarchy dependency, followed by each method's invoke
        /// dependency in member order.
        /// </summary>
        List<IDependency> _dependencies = new List<IDependency>();
        bool _isComponent = false;
        bool _hasParamLessCtor = false;
        List<UsrMethodDefinition> _methods = new List<UsrMethodDefinition>();
        List<IMemberDefinition> _members = new List<IMemberDefinition>();
        public UsrClassTypeDefinition(string rawName, CodeClass2 codeClass, bool componentCheck)
        {
            addDependency(DependencyManager.CreateDependency("UsrClassTypeDefinition invalidator",
                                                              DependencyType.ElementHierarchy, codeClass));
            if (componentCheck)
            {
                _isComponent = true;
                // When componentCheck is false, SelfExports stays null.
                SelfExports = ComponentTools.GetSelfExports(codeClass);
            }
            RawName = rawName;
            IsStatic = codeClass.IsShared;
            // Only CodeFunction2, CodeVariable2 and CodeProperty2 members are taken, and other member
            // kinds are skipped.
            foreach (CodeElement code in codeClass.Members)
            {
                if (code is CodeFunction2)
                    addMethod(componentCheck, code);
                if (code is CodeVariable2)
                    _members.Add(new UsrMemberDefinition(code as CodeVariable2));
                if (code is CodeProperty2)
                    _members.Add(new UsrMemberDefinition(code as CodeProperty2));

            }
            // Bases that are classes and bases that are interfaces go into one list, in the order
            // codeClass.Bases yields them; other base objects are ignored.
            List<string> bases = new List<string>();
            foreach (Object baseObj in codeClass.Bases)
            {
                if (baseObj is CodeClass2)
                {
                    if (BaseTypes != null)
                        throw new NotSupportedException("multiple inheritance is not supported");
                    CodeClass2 codeClassBase = baseObj as CodeClass2;
                    bases.Add(codeClassBase.FullName);
                }
                if (baseObj is CodeInterface2)
                {
                    CodeInterface2 codeInterface = baseObj as CodeInterface2;
                    bases.Add(codeInterface.FullName);
                }
            }
            BaseTypes = bases.ToArray();
            // This is a copy, so the native constructor added below goes into MethodDefinitions
            // but not into _methods.
            var methods = new List<IMethodDefinition>(_methods);
            // As in C#, a class without constructors gets a parameterless one.
            if (!IsStatic && !_methods.Any(m => m.IsConstructor))
            {
                // The generated constructor returns the instance under construction, info.This,
                // and is declared as returning "void".
                var ctor = new NativeInvokeInfo((info) => info.This, "void");
                ctor.IsConstructor = true;
                // For example, class Foo with only a method Bar ends up with Bar plus a native
                // constructor named "Foo"; it uses the short class name, not FullName.
                methods.Add(new NativeMethodDefinition(codeClass.Name, ctor));
            }
            MethodDefinitions = methods.ToArray();
            Members = _members.ToArray();
        }

        void addMethod(bool componentCheck, CodeElement el)
        {
            UsrMethodDefinition definition = new UsrMethodDefinition(el as CodeFunction2, componentCheck);
            if (definition.IsParamLessCtor)
                _hasParamLessCtor = true;
            // The type's dependencies grow with each method, so a change to a method body is tied
            // to this definition.
            addDependency(definition.InvokeDependency);
            _methods.Add(definition);
        }

        void addDependency(IDependency dependency)
        {
            _dependencies.Add(dependency);
        }

        public IDependency[] Dependencies
        {
            get
            {
                // Each call returns a new array built from the current list.
                return _dependencies.ToArray();
            }
        }

        string _RawName;
        public string RawName
        {
            get { return _RawName; }
            private set { _RawName = value; }
        }

        public string Alias
        {
            get { return null; }
        }

        bool _IsStatic;
        public bool IsStatic
        {
            get { return _IsStatic; }
            private set { _IsStatic = value; }
        }

        /// <summary>
        /// There is nothing to preload, so this reports success.
        /// </summary>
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
        /// SupportedLoadTypes is null, DirectLoad does nothing, and CanLoadFrom returns false, so
        /// this type offers no loading from data.
        /// </summary>
        public string[] SupportedLoadTypes
        {
            get { return null; }
        }

        public void DirectLoad(IExecInfo info, object data)
        {
        }

        public bool CanLoadFrom(object data)
        {
            return false;
        }
        IExpDefinition[] _SelfExports;
        public IExpDefinition[] SelfExports
        {
            get { return _SelfExports; }
            private set { _SelfExports = value; }
        }
    }
}
