/*
 * Base for type definitions that wrap a CLR type. Subclasses fill the protected fields and supply
 * WrappedType and PreloadRoutines, and the public members expose those fields with defaults:
 * System.Object as base, no direct loading, and null exports and dependencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MEFEditor.ExtensionPoints
{
    #region reference
    public abstract class DefinitionAbstract : ITypeDefinition
    {
        protected string _alias = null;
        protected bool _isStatic = false;
        protected IMethodDefinition[] _methodDefinitions = null;
        protected IMemberDefinition[] _members = null;
        /// <summary>
        /// Setting this to null leaves any base type out of BaseTypes.
        /// </summary>
        protected string _baseType = "System.Object";
        protected string[] _interfaces = null;
        protected string _rawName = null;

        protected abstract Type WrappedType { get; }
        public abstract bool PreloadRoutines(ITypeLoadingConnector connector, IAssembly runtime);

        public string RawName
        {
            get
            {
                // When _rawName is unset, the name comes from WrappedType, so a subclass that
                // leaves _rawName null must return a non-null WrappedType.
                return _rawName != null ? _rawName : WrappedType.FullName;
            }
        }

        public string Alias
        {
            get
            {
                return _alias;
            }
        }

        public bool IsStatic
        {
            get
            {
                return _isStatic;
            }
        }

        protected IInstance createInstance<T>(IExecInfo info, T data)
        {
            // The instance is registered under the full name of the static type T, not the runtime
            // type of data; createInstance<object>(info, "x") uses System.Object.
            return info.InstanceCreator.CreateInstance(typeof(T).FullName, data);
        }

        protected bool canLoadFromValue(string fromType, string valueType, ITypeLoadingConnector reporter)
        {
            return true;
        }



        public IMethodDefinition[] MethodDefinitions
        {
            get
            {
                return _methodDefinitions;
            }
        }

        public IMemberDefinition[] Members
        {
            get
            {
                return _members;
            }
        }

        public string[] BaseTypes
        {
            get
            {
                // The base type comes first, then the interfaces in stored order; with both null
                // the result is an empty array, and each read builds a new array.
                List<string> result = new List<string>();
                if (_baseType != null)
                    result.Add(_baseType);
                if (_interfaces != null)
                    result.AddRange(_interfaces);
                return result.ToArray();
            }
        }

        /// <summary>
        /// Subclasses that make this return true must also override DirectLoad, which throws
        /// otherwise.
        /// </summary>
        public virtual bool CanLoadFrom(object data)
        {
            return false;
        }

        public virtual void DirectLoad(IExecInfo info, object data)
        {
            throw new NotImplementedException("DefinitionAbstract doesnt implement DirectLoad");
        }

        /// <summary>
        /// Matches the exact signature string over the given type's methods, not over this
        /// definition; no match and several matches both throw NotSupportedException, so a returned
        /// value is the single match.
        /// </summary>
        public IMethodInfo FindMethodInfo(IType type, string signature)
        {
            var list = new List<IMethodInfo>();
            foreach (var mi in type.Methods)
                if (mi.Signature == signature)
                    list.Add(mi);
            if (list.Count != 1)
                throw new NotSupportedException("Cant determine matching method");
            return list[0];
        }

        /// <summary>
        /// Explicitly implemented, so reachable only through ITypeDefinition; like Dependencies, it
        /// reports null rather than an empty array.
        /// </summary>
        IExpDefinition[] ITypeDefinition.SelfExports
        {
            get { return null; }
        }

        public IDependency[] Dependencies
        {
            get { return null; }
        }
    }
    #endregion
}
