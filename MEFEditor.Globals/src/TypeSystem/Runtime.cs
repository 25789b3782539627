/*
 * An in-memory assembly named "Runtime" whose only types are those added through AddDefinition
 * into its TypesManager. It reports no references and no components, and its Dependencies is null.
 * Because there are no references, the non-recursive lookups give the same results as the regular
 * ones. CheckNonGenericTypes confirms that each added non-generic raw name can be found again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.TypeSystem.Internals;

namespace MEFEditor.Globals.TypeSystem
{
    internal class Runtime : IInternalAssembly
    {
        string _Name;
        public string Name
        {
            get { return _Name; }
            private set { _Name = value; }
        }
        /// <summary>
        /// Raw names that contain no '&lt;', recorded as definitions are added.
        /// </summary>
        List<string> _toCheck = new List<string>();

        public Runtime()
        {
            Name = "Runtime";
            TypesManager = new TypesManager(this, false);
        }

        public void AddDefinition(ITypeDefinition definition)
        {
            if (!definition.RawName.Contains('<'))
                _toCheck.Add(definition.RawName);
            TypesManager.AddDefinition(definition);
        }

        /// <summary>
        /// Stops at the first name that cannot be found; returns true when no non-generic
        /// definitions were added.
        /// </summary>
        public bool CheckNonGenericTypes()
        {
            foreach (var t in _toCheck)
            {
                if (TypesManager.FindType(t) == null)
                    return false;
            }
            return true;
        }
        TypesManager _TypesManager;
        public TypesManager TypesManager
        {
            get { return _TypesManager; }
            private set { _TypesManager = value; }
        }

        public IAssembly[] References
        {
            get { return new IAssembly[0]; }
        }

        public InternalType FindTypeInternal(string fullName)
        {
            return TypesManager.FindType(fullName);
        }

        public IType FindType(string fullName)
        {
            return FindTypeInternal(fullName);
        }

        public IType[] Components
        {
            get { return new IType[0]; }
        }

        public IType NonRecursiveFindType(string fullname)
        {
            return FindTypeInternal(fullname);
        }

        public string NonRecursiveGetRawname(string signature)
        {
            return GetRawname(signature);
        }

        public IDependency[] Dependencies
        {
            // This is null, not an empty array.
            get { return null; }
        }

        public string GetRawname(string signature)
        {
            return TypesManager.GetRawname(signature);
        }
    }
}
