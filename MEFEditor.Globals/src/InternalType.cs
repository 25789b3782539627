/*
 * Builds a runtime type from a type definition. Its methods are either taken over from a base type
 * or created from the definition's own method definitions. When there is a base type, the base's
 * Inherit sorts the new definitions into implementations of abstract methods, overrides of virtual
 * ones, and leftovers, and it also copies the base's non-constructor methods into the new type.
 * The leftovers become the type's own entries, and so do all definitions when there is no base
 * type. Abstract declarations are kept as must-implement infos and make the type abstract.
 */
using System;
using System.Collections.Generic;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals
{
    /// <summary>
    /// Represents internal type
    /// </summary>
    internal class InternalType : IType
    {
        private TypeSystemInfo _info;
        private ITypeDefinition _definition;

        /// <summary>
        /// Method infos that are declared abstract here or inherited without an implementation. A
        /// derived type's definition must match one of them to supply the body.
        /// </summary>
        private List<IMethodInfo> _mustImplementMethods = new List<IMethodInfo>();
        /// <summary>
        /// Implemented methods whose info is virtual, both own and inherited; Inherit searches
        /// these for override targets.
        /// </summary>
        private List<IMethod> _virtualMethods = new List<IMethod>();
        private List<InternalMethod> _implementMethods = new List<InternalMethod>();

        /// <summary>
        /// Only methods with a nonzero ID are stored here.
        /// </summary>
        private Dictionary<int, InternalMethod> _methodsByID = new Dictionary<int, InternalMethod>();
        
        /// <summary>
        /// Keyed by method info. AddMethod ignores a later method whose info is already a key, so
        /// the first method added for an info is kept.
        /// </summary>
        private Dictionary<IMethodInfo, IMethod> _methods = new Dictionary<IMethodInfo, IMethod>();
        /// <summary>
        /// Initializes new instance of InternalType object with given parent assembly, type definition object and type information object
        /// </summary>
        /// <param name="assembly">parent assembly</param>
        /// <param name="definition">type definition object</param>
        /// <param name="info">type information object</param>
        public InternalType(IInternalAssembly assembly, ITypeDefinition definition, TypeSystemInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info cannot be null");
            }
            if (definition == null)
            {
                throw new ArgumentNullException("definition cannot be null");
            }
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly cannot be null");
            }
            _definition = definition;

            // Members is never null: a definition without members yields an empty array.
            if (definition.Members == null)
            {
                Members = new IMemberDefinition[0];
            }
            else
            {
                Members = definition.Members;
            }
            _info = info;

            FullName = info.FullName;
            ComponentInfo = definition.ComponentInfo;
            Alias = definition.Alias;

            Assembly = InternalAssembly = assembly;

            IMethodDefinition[] orphanMethods;

            // The base type must be resolvable through the assembly when this constructor runs;
            // otherwise construction fails.
            if (definition.BaseType != null)
            {
                InternalType baseType = assembly.FindTypeInternal(definition.BaseType);
                if (baseType == null)
                {
                    throw new NotImplementedException("Incomplete inheritance is not allowed yet");
                }
                // Inherit fills this half-built type through AddMethod before this constructor
                // creates its own entries, so overrides and inherited methods claim their infos
                // first.
                InheritanceInfo inheritanceInfo = baseType.Inherit(definition, this);
                if (inheritanceInfo.Error != null)
                {
                    throw new NotSupportedException("Cannot inherit because of: " + inheritanceInfo.Error);
                }
                // Only the definitions that Inherit could not place are created as new entries
                // below: abstract ones, and ones that neither implement nor override anything.
                orphanMethods = inheritanceInfo.NotAssignedMethods;
                BaseType = baseType;
            }
            else
            {
                orphanMethods = definition.MethodDefinitions;
            }
            FullName = info.FullName;
            IsStatic = definition.IsStatic;
            if (orphanMethods != null)
            {
                foreach (IMethodDefinition item in orphanMethods)
                {
                    createMethodEntry(item);
                }
            }
            // The Methods and VirtualMethods arrays are built once here. Methods added later
            // through AddMethod do not appear in them.
            proceedMethods();

        }

        private void proceedMethods()
        {
            VirtualMethods = _virtualMethods.ToArray();

            // Methods lists the infos of all implemented methods, inherited ones included.
            // Abstract infos that are still to be implemented are not in it.
            List<IMethodInfo> methods = new List<IMethodInfo>();

            foreach (var item in _implementMethods)
            {
                methods.Add(item.MethodInfo);
            }
            Methods = methods.ToArray();
        }

        /// <summary>
        /// Creates IMethod objects from given type definition and store them
        /// </summary>
        /// <param name="definition">type definition object</param>
        /// <param name="createdType">type for which Inherit is called</param>
        public InheritanceInfo Inherit(ITypeDefinition definition,InternalType createdType)
        {
            // Works on a copy, so the base type's own list of required methods stays unchanged
            // while matched entries are crossed off.
            HashSet<IMethodInfo> toImplementMethods = new HashSet<IMethodInfo>(_mustImplementMethods);
            List<IMethodDefinition> orphansMethods = new List<IMethodDefinition>();

            if (definition.MethodDefinitions!=null)
            {
                foreach (var item in definition.MethodDefinitions)
                {
                    // Abstract declarations are passed back as orphans, so createMethodEntry records
                    // them as must-implement methods of the created type.
                    if (item.InvokeInfo == null)//Abstract method 
                    {
                        orphansMethods.Add(item);
                        continue;//Skip
                    }
                    //Test if given definition is that one which must bee implemented..
                    InternalMethodInfo mustImplementInfo= getMustImplementInfo(item);
                    // Implementing an abstract method reuses the base's info object, so the new
                    // method is keyed under the very same info as the declaration.
                    if (mustImplementInfo != null)
                    {
                        //Yes => replace it..
                        toImplementMethods.Remove(mustImplementInfo);
                        putMethodIntoType(item, mustImplementInfo, createdType);
                    }
                    else
                    {//Test of virtual

                        if (item.IsOverride)
                        {
                            // An override must match one of the base's virtual methods by name,
                            // return type and parameter count. The new method then takes over that
                            // virtual method's info.
                            InternalMethodInfo overriddenInfo = getVirtualToOverride(item);
                            if (overriddenInfo == null)
                            {
                                // Returning here ends the loop, so definitions after the failing
                                // one are not processed. The constructor turns the error into a
                                // NotSupportedException.
                                return getError("No matching method to override was found");
                            }
                            putMethodIntoType(item, overriddenInfo, createdType);
                        }
                        else
                        {
                            orphansMethods.Add(item);
                        }
                    }
                }
            }

            // Abstract infos that no definition implemented stay required, so the created type is
            // abstract too.
            createdType._mustImplementMethods.AddRange(toImplementMethods);
            if (toImplementMethods.Count > 0)
            {
                createdType.IsAbstract = true;
            }

            // Base methods are copied after the new definitions have been placed. An inherited
            // method whose info was just overridden or implemented is skipped by AddMethod,
            // because that info is already a key, so the new method is kept. Constructors are
            // never copied, and copied methods keep the type that created them as ContainingType.
            foreach (var item in _implementMethods)
            {
                if (!item.MethodInfo.IsConstructor)
                {

                    createdType.AddMethod(item);
                }
            }
            
            return new InheritanceInfo(orphansMethods.ToArray());
        }

        private InheritanceInfo getError(string message)
        {
            return new InheritanceInfo(message);
        }

        private InternalMethodInfo getVirtualToOverride(IMethodDefinition method)
        {
            foreach(IMethod item in _virtualMethods)
            {
                if (matches(item.MethodInfo, method))
                {
                    return item.MethodInfo as InternalMethodInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Compares only the name, the return type and the number of parameters, not the parameter
        /// types. For example, an info Foo with two parameters matches any definition named Foo
        /// with the same return type and two parameters of any types. A null parameter array counts
        /// as zero parameters.
        /// </summary>
        private static bool matches(IMethodInfo info, IMethodDefinition method)
        {
            if (info.Signature != method.RawName)
            {
                return false;
            }

            if (info.ReturnType != method.ReturnType)
            {
                return false;
            }
            int count = info.ParametersInfo.Parameters.Length;
            IParameter[] parameters = method.Parameters;
            return (parameters == null && count == 0) || (parameters != null && count == parameters.Length);
        }

        /// <summary>
        /// An abstract method is found by the same rule as a virtual one to override (matches).
        /// </summary>
        private InternalMethodInfo getMustImplementInfo(IMethodDefinition method)
        {
            foreach (IMethodInfo info in _mustImplementMethods)
            {
                if (matches(info, method))
                {
                    return info as InternalMethodInfo;
                }
            }
            return null;
        }

        private void putMethodIntoType(IMethodDefinition definition, InternalMethodInfo info, InternalType createdType)
        {
            
            createdType.AddMethod(info, definition);
        }

        /// <summary>
        /// Ignores a method whose info is already present. Otherwise it records the method as
        /// implemented, as virtual when its info says so, and by ID when the ID is nonzero.
        /// Dictionary.Add throws when two different methods share a nonzero ID.
        /// </summary>
        internal void AddMethod(InternalMethod method)
        {
            if (_methods.ContainsKey(method.MethodInfo))
            {
                return;
            }
            if (method.MethodInfo.IsVirtual)
            {
                _virtualMethods.Add(method);
            }
            _implementMethods.Add(method);
            _methods.Add(method.MethodInfo,method);
            if (method.MethodID == 0)
            {
                return;
            }
            _methodsByID.Add(method.MethodID, method);
        }

        /// <summary>
        /// Wraps a definition in a new method created on this type, reusing an info object that
        /// comes from the base type.
        /// </summary>
        internal void AddMethod(InternalMethodInfo methodInfo,IMethodDefinition methodDefinition)
        {
            AddMethod(new InternalMethod(this,methodDefinition,methodInfo));
            
        }

        /// <summary>
        /// Identify by pattern method which could be that one
        /// </summary>
        /// <param name="pattern">searching pattern object</param>
        /// <returns>founded method, null if no method was found</returns>
        public IMethod GetMethod(IMethodSearchingPattern pattern)
        {
            // Returns a method only when exactly one implemented method matches. No match, or
            // several matches, gives null.
            List<IMethod> matching = new List<IMethod>();
            foreach (InternalMethod item in _implementMethods)
            {
                if (pattern.Match(item.MethodInfo))
                {
                    matching.Add(item);
                }
            }
            if (matching.Count != 1)
            {
                return null;
            }
            return matching[0];
        }

        /// <summary>
        /// Identify given MethodInfo
        /// </summary>
        /// <param name="methodInfo">method information</param>
        /// <returns>method which is identified by given methodInfo information, null if no method was found</returns>
        public IMethod GetMethod(IMethodInfo methodInfo)
        {
            if (!_methods.ContainsKey(methodInfo))
            {
                return null;
            }
            return _methods[methodInfo];
        }

        /// <summary>
        /// Methods without an ID, which keep MethodID 0, cannot be found here.
        /// </summary>
        public IMethod GetMethod(int methodID)
        {
            if (!_methodsByID.ContainsKey(methodID))
            {
                return null;
            }
            return _methodsByID[methodID];
        }

        #region IType Members

        

        public IComponentInfo ComponentInfo
        {
            get;
            private set;
        }

        public IType BaseType
        {
            get;
            private set;
        }

        public bool IsAbstract
        {
            get;
            private set;
        }

        public string FullName
        {
            get;
            private set;
        }

        public bool IsStatic
        {
            get;
            private set;
        }

        public string Alias
        {
            get;
            private set;
        }

        #endregion
        /// <summary>
        /// Creates internal method entry for given method definition
        /// </summary>
        /// <param name="methodDefinition">method definition which has to have method in some way implemented in type declaration</param>
        private void createMethodEntry(IMethodDefinition methodDefinition)
        {
            // An abstract definition is recorded only as a required info and marks the type
            // abstract. No method is created for it, because InternalMethod rejects a null invoke
            // info.
            InternalMethodInfo info = new InternalMethodInfo(methodDefinition);
            if (methodDefinition.InvokeInfo == null)
            {
                _mustImplementMethods.Add(info);
                IsAbstract = true;
                return;
            }
            
            AddMethod(new InternalMethod(this,methodDefinition, info));
        }

        

        #region IType Members


        public IAssembly Assembly
        {
            get;
            private set;
        }

        public IInternalAssembly InternalAssembly
        {
            get;
            private set;
        }

        #endregion

        #region IType Members


        public IMethodInfo[] Methods
        {
            get;
            private set;
        }

        #endregion

        #region IType Members

        internal IMemberDefinition[] Members
        {
            get;
            private set;
        }

        #endregion

        #region IType Members

        internal IMethod[] VirtualMethods
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// Loading and the load-compatibility check are both delegated to the type definition given
        /// at construction.
        /// </summary>
        internal void DirectLoad(IExecInfo execInfo,object data)
        {
            _definition.DirectLoad(execInfo, data);
        }

        internal bool CanLoadFrom(string type)
        {
            return _definition.CanLoadFrom(type);
        }

        public override string ToString()
        {
            return FullName;
        }
    }
}
