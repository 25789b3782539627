using System;
using System.Collections.Generic;
using System.Linq;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.TypeSystem.Primitives;
using MEFEditor.Globals.ObjectModel.Generation;

namespace MEFEditor.Globals.TypeSystem.Internals
{
    /// <summary>
    /// Type that is internal defined and internal executed
    /// </summary>
    internal class InternalType : IType
    {        
        #region Properties

        /// <summary>
        /// Get the component info of this type, null if not a component
        /// </summary>
        public IComponentInfo ComponentInfo { get; private set; }
        /// <summary>
        /// Get the type of its base type, null if this type is object
        /// </summary>
        public IType BaseType { get; private set; }
        /// <summary>
        /// Abstraction type environment clue. The method must-implement list is not empty.
        /// </summary>
        public bool IsAbstract { get; private set; }
        /// <summary>
        /// Full name
        /// </summary>
        public string FullName { get; private set; }
        /// <summary>
        /// Environment clue that this is the static type of some evaluator program. Evaluator programs have a single static and invisible instance.
        /// </summary>
        public bool IsStatic { get; private set; }
        /// <summary>
        /// Get the alias of the type. Primitive types have aliases and this is how you can create sub-classes of string, int, ...
        /// </summary>
        public string Alias { get; private set; }
        /// <summary>
        /// Get the assembly that this type is defined inside
        /// </summary>
        public IAssembly Assembly { get; private set; }
        /// <summary>
        /// Get the assembly that this type is defined inside
        /// </summary>
        public IInternalAssembly InternalAssembly { get; private set; }
        /// <summary>
        /// Environment clue that one of methods has been changed
        /// </summary>
        internal bool IsDirty { get; private set; }
        /// <summary>
        /// Get all data members of this type
        /// </summary>
        internal IMemberDefinition[] Members { get; private set; }
        /// <summary>
        /// Methods which are virtual
        /// </summary>
        internal IMethod[] VirtualMethods { get; private set; }
        // May contain virtual methods, even if they are overriden
        /// <summary>
        /// Get all methods who are already implemented
        /// </summary>
        public IMethodInfo[] Methods { get; private set; }
        /// <summary>
        /// Implemented constructors of this type
        /// </summary>
        public IMethodInfo[] Constructors { get; private set; }
        /// <summary>
        /// Types are not access-checked, so every type is public
        /// </summary>
        public Access Access { get { return Access.Public; } }
        /// <summary>
        /// Edits registered by the definition while loading, by menu entry
        /// </summary>
        internal readonly List<KeyValuePair<string, ArgsCreator>> StaticEditations = new List<KeyValuePair<string, ArgsCreator>>();
        #endregion

        #region Data
        /// <summary>
        /// List of methods which are known to be not implemented yet
        /// </summary>
        private List<IMethodInfo> _mustImplementMethods = new List<IMethodInfo>();
        /// <summary>
        /// List of virtual methods, even if they can be overriden
        /// </summary>
        private List<IMethod> _virtualMethods = new List<IMethod>();
        /// <summary>
        /// Implemented methods
        /// </summary>
        private List<InternalMethod> _implementMethods = new List<InternalMethod>();
        /// <summary>
        /// List of all methods defined in this type
        /// </summary>
        private Dictionary<int, InternalMethod> _methodsByID = new Dictionary<int, InternalMethod>();
        /// <summary>
        /// List of methods in this type. Returns an instance of a method if you have Methodinfo. It is final that the type this method is defined is this very type.
        /// </summary>
        private Dictionary<IMethodInfo, IMethod> _methods = new Dictionary<IMethodInfo, IMethod>();
        /// <summary>
        /// List of composition points
        /// </summary>
        private List<ICompositionPoint> _compositionPoints = new List<ICompositionPoint>();
        /// <summary>
        /// Main type def
        /// </summary>
        private ITypeDefinition _definition;
        /// <summary>
        /// Main type info
        /// </summary>
        private TypeSystemInfo _info;
        /// <summary>
        /// All direct base types, in definition order
        /// </summary>
        private List<InternalType> _baseTypes = new List<InternalType>();
        /// <summary>
        /// Constructor marked as importing constructor, if any
        /// </summary>
        private IMethodInfo _importingConstructor;
        #endregion

        /// <summary>
        /// Construct the type. The order is important.
        /// </summary>
        /// <param name="definition"></param>
        public InternalType(IInternalAssembly assembly, ITypeDefinition definition, TypeSystemInfo info)
        {
            // All three arguments are required. The method tables, member accessors and component
            // info below are all built from them during construction.
            if (info == null)
                throw new ArgumentNullException("info cannot be null");
            // No type def was defined?
            if (definition == null)
                throw new ArgumentNullException("definition cannot be null");
            // Unknown assembly error
            if (assembly == null)
                throw new ArgumentNullException("assembly cannot be null");

            _definition = definition;
            _info = info;

            FullName = info.FullName;
            Alias = definition.Alias;
            Assembly = InternalAssembly = assembly;
            IsStatic = definition.IsStatic;
            // Extract members from type definition
            if (definition.Members == null)
                Members = new IMemberDefinition[0];
            else
                Members = definition.Members;

            // Each base type in turn takes the definitions it can match as implementations or
            // overrides and hands back the rest. Whatever is left after the last base becomes an
            // entry of this type. The order matters: methods must exist before organizeMethods
            // snapshots them, and composition points must exist before createComponentInfo reads
            // them.
            var notAssignedMethods = definition.MethodDefinitions;
            // Inherit from base types
            if (definition.BaseTypes != null)
                foreach (var baseType in definition.BaseTypes)
                    notAssignedMethods = inheritFrom(baseType, notAssignedMethods);
            // Create entries for methods that were not assigned by base types
            if (notAssignedMethods != null)
                foreach (var method in notAssignedMethods)
                    createMethodEntry(method);
            // Add getter and setters for instance members
            addMembers();

            // Reorganize methods for use in calls
            organizeMethods();
            // Lastly, create component info
            createComponentInfo();
        }

        /// <summary>
        /// Add members to this type. Every member has two methods: set_nameOfTheMember and get_nameOfTheMember.
        /// </summary>
        private void addMembers()
        {
            // Each member gets a get_Name and a set_Name method. Both read and write instance data
            // under the member's name, so the getter returns whatever the setter last stored.
            foreach (var member in Members)
            {
                // Start to create the method
                string memberType = member.Type;
                // Create a getter
                var getter = new NativeMethodDefinition("get_" + member.Name, new NativeInvokeInfo((inf) => nativeGetter(member, inf), memberType), false);
                // add a getter
                var getterMethod = new InternalMethod(this, getter, new InternalMethodInfo(getter, _info), _info);
                AddMethod(getterMethod);

                // Create a setter
                var setter = new NativeMethodDefinition("set_" + member.Name, new NativeInvokeInfo((inf) => nativeSetter(member, inf), memberType, memberType), false);
                // Add the setter
                var setterMethod = new InternalMethod(this, setter, new InternalMethodInfo(setter, _info), _info);
                AddMethod(setterMethod);
            }
        }

        /// <summary>
        /// Native get method of a member. Returns an instance that is connected to the member.
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        private IInstance nativeGetter(IMemberDefinition member, IExecInfo info)
        {
            // A missing value, or anything stored under the name that is not an IInstance, reads
            // as null.
            return info.GetData(member.Name) as IInstance;
        }
        /// <summary>
        /// Native set method of a member. Gets a value as parameter and sets it to the current instance
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        private IInstance nativeSetter(IMemberDefinition member, IExecInfo info)
        {
            // The setter expects exactly one argument. It stores that argument under the same key
            // the getter reads and returns it as the call result.
            var arg = info.CallInfo.Arguments[0].Instance;
            info.SetData(member.Name, arg);
            return arg;
        }

        /// <summary>
        /// Inherits from a base method an gets all available methods for overriding
        /// </summary>
        /// <param name="baseTypeName"></param>
        /// <param name="methods"></param>
        /// <returns></returns>
        private IMethodDefinition[] inheritFrom(string baseTypeName, IMethodDefinition[] methods)
        {
            // Extract the base type
            var baseType = InternalAssembly.FindTypeInternal(baseTypeName);
            // Incomplete inheritance is not allowed yet
            if (baseType == null)
                throw new NotImplementedException("Incomplete inheritance is not allowed yet");
            // Complete inheritance
            var inheritance = baseType.Inherit(methods, this);
            // Check for errors
            if (inheritance.Error != null)
                throw new NotSupportedException("Cannot inherit because of: " + inheritance.Error);
            // Change the argument and base type
            methods = inheritance.NotAssignedMethods;
            // With several base types, BaseType ends up as the last one listed.
            BaseType = baseType;
            _baseTypes.Add(baseType);

            return methods;
        }

        /// <summary>
        /// Create component info (if available)
        /// </summary>
        private void createComponentInfo()
        {
            // Reads the raw definition rather than Members. A definition with null Members
            // therefore adds no exports or imports.
            var exps = new List<IExpDefinition>();
            var imps = new List<IImpDefinition>();
            // Add all exports from children
            if (_definition.Members != null)
                foreach (var member in _definition.Members)
                {
                    if (member.Exports != null)
                        exps.AddRange(member.Exports);
                    if (member.Imports != null)
                        imps.AddRange(member.Imports);
                }
            // Now create component info
            if (exps.Count != 0 || imps.Count != 0 || _definition.SelfExports != null || _compositionPoints.Count != 0)
            {
                // ComponentInfo stays null unless there is at least one export, import, self
                // export or composition point.
                // Exports and imports find their getters, setters and types through this type.
                var selfExports = _definition.SelfExports ?? new IExpDefinition[0];
                foreach (var exp in exps.Concat(selfExports).OfType<ExpDefinition>())
                    exp.Bind(this);
                foreach (var imp in imps.OfType<ImpDefinition>())
                    imp.Bind(this);
                ComponentInfo = new ComponentInfo(FullName,
                    _compositionPoints, 
                    exps, 
                    imps, 
                    _definition.SelfExports,
                    _importingConstructor);
            }
        }

        /// <summary>
        /// Re-extract method lists
        /// </summary>
        private void organizeMethods()
        {
            // Virtual methods are the same
            VirtualMethods = _virtualMethods.ToArray();

            // Implement methosd are extracting by a method info reference
            var methodInfos = new List<IMethodInfo>();
            // Methods lists only implemented methods; must-implement prototypes are left out. Both
            // arrays are snapshots, so a method added later does not appear until this runs again.
            foreach (var method in _implementMethods)
                methodInfos.Add(method.MethodInfo);
            Methods = methodInfos.ToArray();
            Constructors = methodInfos.Where(m => m.IsConstructor).ToArray();
        }

        /// <summary>
        /// By inheriting we create an entry for every method inside a told class
        /// </summary>
        /// <param name="methodDefinitions"></param>
        /// <param name="createdType"></param>
        /// <returns></returns>
        public InheritanceInfo Inherit(IMethodDefinition[] methodDefinitions, InternalType createdType)
        {
            // Create a hash for storing all elements which must be canceled
            var methodsToCancel = new HashSet<IMethodInfo>(_mustImplementMethods);
            // Definitions that match nothing here are returned as not assigned. The next base type
            // then gets a chance at them, or they become entries of the created type.
            var pointerMethods = new List<IMethodDefinition>();
            // Now check for every method/function and try to find a
            // matching function of this type which must be implemented
            if (methodDefinitions != null)
            {
                // Only definitions with an invoke info can fill a must-implement slot or override
                // a virtual. Prototypes always pass through as not assigned.
                foreach (var method in methodDefinitions)
                {
                    // Native methods cannot be assigned only prototypes can be assigned
                    if (method.InvokeInfo != null)
                    {
                        // Find the method list
                        var info = getMustImplementInfo(methodsToCancel, method);
                        // Testrow for must break
                        if (info != null)
                        {
                            // Removing the slot stops a second definition with the same signature
                            // from filling it again. That definition falls through to the override
                            // check or the not-assigned list.
                            methodsToCancel.Remove(info);
                            // Must-implement entries are only created in createMethodEntry as
                            // InternalMethodInfo, so this cast holds. The override is stored in
                            // the created type under the base's own method info.
                            putMethodIntoType(method, info as InternalMethodInfo, createdType);
                            // No error, go further
                            continue;
                        }
                        // Try to find a method which must be overriden
                        else if (method.IsOverride)
                        {
                            // Override matching uses name, return type and parameter count only,
                            // not parameter types. Any virtual of this type can be overridden,
                            // including one that already overrides a deeper base.
                            var virtualInfo = getVirtualToOverride(method);
                            if (virtualInfo == null)
                                return getError("No matching method to override was found");

                            // Put the method into a new type
                            putMethodIntoType(method, virtualInfo, createdType);
                            // No error, go further
                            continue;
                        }
                    }
                    // Else create a pointer method, if no matching entry was found
                    pointerMethods.Add(method);
                }
            }
            // Requirements left unfilled stay with the created type, which is then abstract too
            createdType._mustImplementMethods.AddRange(methodsToCancel);
            if (methodsToCancel.Count != 0)
                createdType.IsAbstract = true;
            // Lastly add all given methods
            addImplementedMethods(createdType);
            return new InheritanceInfo(pointerMethods.ToArray());
        }

        /// <summary>
        /// Add all methods which are already implemented but are NOT constructors
        /// </summary>
        /// <param name="createdType"></param>
        private void addImplementedMethods(InternalType createdType)
        {
            foreach (var method in _implementMethods)
            {
                // Do not add constructors
                if (method.MethodInfo.IsConstructor)
                    continue;

                // Overrides were put into createdType first under the same method info as the base
                // implementation. AddMethod skips duplicates, so the base version is copied only
                // where nothing overrides it.
                createdType.AddMethod(method);
            }
        }

        /// <summary>
        /// Find method by a pattern
        /// </summary>
        /// <param name="pattern"></param>
        /// <returns></returns>
        public IMethodInfo GetMethod(IMethodSearchingPattern pattern)
        {
            // Searches both implemented methods and must-implement prototypes.
            List<IMethodInfo> infos = new List<IMethodInfo>();
            foreach (var method in _implementMethods)
                if (pattern.Match(method.MethodInfo))
                    infos.Add(method.MethodInfo);

            foreach (var method in _mustImplementMethods)
                if (pattern.Match(method))
                    infos.Add(method);

            // No match and more than one match both give null, so an ambiguous pattern finds
            // nothing.
            if (infos.Count != 1)
                return null;
            return infos[0];
        }

        /// <summary>
        /// Find method by its method info
        /// </summary>
        /// <param name="methodInfo"></param>
        /// <returns></returns>
        public IMethod GetMethod(IMethodInfo methodInfo)
        {
            // Only methods added to this type are found. Must-implement prototypes have no IMethod
            // and give null.
            if (_methods.ContainsKey(methodInfo))
                return _methods[methodInfo];
            return null;
        }

        /// <summary>
        /// Classify a method either as must-implement or as implemented
        /// </summary>
        /// <param name="methodDefinition"></param>
        private void createMethodEntry(IMethodDefinition methodDefinition)
        {
            // A definition without invoke info has no body. It is recorded as a prototype and
            // makes the type abstract.
            var info = new InternalMethodInfo(methodDefinition, _info);
            var usrDefinition = methodDefinition as UsrMethodDefinition;
            if (usrDefinition != null && usrDefinition.IsImportingConstructor)
                _importingConstructor = info;
            // It has no invoke info?
            if (methodDefinition.InvokeInfo == null)
            {
                // It must be virtual, we only know its definition
                _mustImplementMethods.Add(info);
                // Environment clue, that this class is abstract now
                IsAbstract = true;
            }
            else
                AddMethod(new InternalMethod(this, methodDefinition, info, _info));
        }

        /// <summary>
        /// Better to write it here than in the method
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private InheritanceInfo getError(string message)
        {
            return new InheritanceInfo(message);
        }

        /// <summary>
        /// Finds a virtual method of this type that the given definition can override. Parameter
        /// types are not compared.
        /// </summary>
        private InternalMethodInfo getVirtualToOverride(IMethodDefinition method)
        {
            foreach (var funcEntry in _virtualMethods)
            {
                IMethodInfo func = funcEntry.MethodInfo;
                // Not the same function?
                if (func.Signature != method.RawName)
                    continue;
                // Not the same return value?
                if (func.ReturnType != method.ReturnType)
                    continue;
                // Not the same parameters count?
                int parametersCount = func.ParametersInfo.Parameters.Length;
                var parameters = method.Parameters;
                // A null parameter array counts as zero parameters.
                if (parameters == null ? parametersCount != 0 : parametersCount != parameters.Length)
                    continue;
                // A match that is not an InternalMethodInfo yields null here, and Inherit reports
                // it as no method to override.
                return func as InternalMethodInfo;
            }
            return null;
        }

        /// <summary>
        /// Get a matching method from the methods that must be implemented.
        /// We may switch this method into the object one.
        /// </summary>
        /// <param name="mustImplementMethods"></param>
        /// <param name="method"></param>
        /// <returns></returns>
        private IMethodInfo getMustImplementInfo(IEnumerable<IMethodInfo> mustImplementMethods, IMethodDefinition method)
        {
            // Unlike override matching, this compares every parameter type and the params flag in
            // order.
            var parameters = method.Parameters ?? new IParameter[0];
            foreach (var func in mustImplementMethods)
            {
                // Not the same function?
                if (func.Signature != method.RawName)
                    continue;
                // Not the same return value?
                if (func.ReturnType != method.ReturnType)
                    continue;
                // Not the same parameters?
                var funcParameters = func.ParametersInfo.Parameters;
                if (parameters.Length != funcParameters.Length)
                    continue;
                var isSame = true;
                for (int i = 0; i < parameters.Length; i++)
                {
                    var param = parameters[i];
                    var defParam = funcParameters[i];
                    if (param.Type != defParam.Type || param.IsParam != defParam.IsParam)
                    {
                        isSame = false;
                        break;
                    }
                }
                if (isSame)
                    return func;
            }
            return null;
        }

        /// <summary>
        /// Create method
        /// </summary>
        /// <param name="definition"></param>
        /// <param name="info"></param>
        /// <param name="createdType"></param>
        private void putMethodIntoType(IMethodDefinition definition, InternalMethodInfo info, InternalType createdType)
        {
            // The method is keyed by the base type's info, so calls through that info resolve to
            // this implementation in the created type.
            createdType.AddMethod(info, definition);
        }

        /// <summary>
        /// Add a method to this type
        /// </summary>
        /// <param name="method"></param>
        internal void AddMethod(InternalMethod method)
        {
            // If the method has been added just skip
            if (_methods.ContainsKey(method.MethodInfo))
                return;
            // Add virtual method
            if (method.MethodInfo.IsVirtual)
                _virtualMethods.Add(method);
            // The first method added under a given info wins, so later adds with the same info
            // change nothing. Virtual methods are kept in both lists so descendants can override
            // them.
            _implementMethods.Add(method);
            _methods.Add(method.MethodInfo, method);

            // Methods carrying composition point arguments are collected here. createComponentInfo
            // reads this list, so they must all be added before it runs.
            if (method.CompPointArgs != null)
            {
                _compositionPoints.Add(new CompositionPoint(method.MethodInfo, method.CompPointArgs));
            }
        }

        /// <summary>
        /// Create method
        /// </summary>
        /// <param name="methodInfo"></param>
        /// <param name="methodDefinition"></param>
        internal void AddMethod(InternalMethodInfo methodInfo, IMethodDefinition methodDefinition)
        {
            // Wraps the definition in a method owned by this type, even when the info came from a
            // base type.
            AddMethod(new InternalMethod(this, methodDefinition, methodInfo, _info));
        }

        /// <summary>
        /// Direct load from data
        /// </summary>
        /// <param name="execInfo"></param>
        /// <param name="data"></param>
        internal void DirectLoad(IExecInfo execInfo, object data)
        {
            // Loading is handed entirely to the type definition.
            _definition.DirectLoad(execInfo, data);
        }

        /// <summary>
        /// Check whether we can load from given data
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        internal bool CanLoadFrom(object data)
        {
            return _definition.CanLoadFrom(data);
        }

        /// <summary>
        /// Implemented methods and must-implement prototypes with the given signature
        /// </summary>
        public IMethodInfo[] GetOverloads(string signature)
        {
            var result = new List<IMethodInfo>();
            foreach (var method in _implementMethods)
                if (method.MethodInfo.Signature == signature)
                    result.Add(method.MethodInfo);
            result.AddRange(_mustImplementMethods.Where(m => m.Signature == signature));
            return result.ToArray();
        }

        /// <summary>
        /// Inheritance distance to the given type: 0 for this type, 1 for a direct base type, and
        /// Int32.MaxValue when the type is not among its bases
        /// </summary>
        public int Metric(string parentType)
        {
            if (FullName == parentType || Alias == parentType)
                return 0;
            int best = Int32.MaxValue;
            foreach (var baseType in _baseTypes)
            {
                var metric = baseType.Metric(parentType);
                if (metric < best - 1)
                    best = metric + 1;
            }
            return best;
        }

        /// <summary>
        /// Visits the full names of all base types, nearest first along each base
        /// </summary>
        public bool ForEachBaseType(Predicate<string> visitor)
        {
            foreach (var baseType in _baseTypes)
                if (!visitor(baseType.FullName) || !baseType.ForEachBaseType(visitor))
                    return false;
            return true;
        }

        public string Generic(int position)
        {
            return _info.Arguments[position];
        }

        /// <summary>
        /// Argument bound to the named generic parameter, null for an unknown name
        /// </summary>
        public string Generic(string name)
        {
            var argument = _info.TranslateTypeName(name);
            return argument == name ? null : argument;
        }

        /// <summary>
        /// ToString override
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return FullName;
        }

        /// <summary>
        /// Check type equality
        /// </summary>
        /// <param name="fullname"></param>
        /// <returns></returns>
        public bool Is(string fullname)
        {
            // Walks all base types and compares each type's full name and alias. A type derived
            // from a primitive is thereby also its alias, e.g. "string".
            return Metric(fullname) != Int32.MaxValue;
        }
    }
}
