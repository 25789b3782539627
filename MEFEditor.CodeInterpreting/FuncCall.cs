/*
 * Holds the state of one interpreted method call: receiver, arguments, method name, local
 * references, and the components, component containers and editations gathered while it runs. Stop
 * tells the interpreter to leave the body once an exception is raised here or in the shared
 * source, or once a return value is set. ThrowException records the message locally and forwards
 * it to the source; ClearStop undoes that, but only for the exception case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEFEditor.Globals;
using System.Diagnostics;

namespace MEFEditor.CodeInterpreting
{
    class FuncCall : IFuncCall
    {
        /// <summary>
        /// Locals of this call keyed by name; each FuncCall has its own table, so names do not leak
        /// between calls.
        /// </summary>
        Dictionary<string, IReference> _locals = new Dictionary<string, IReference>();

        List<IComponent> _components = new List<IComponent>();
        List<IComponentsContainer> _containers = new List<IComponentsContainer>();
        List<IEditation> _editations = new List<IEditation>();

        public FuncCall(ISource source, IInstance thisObj, IArguments args, string methodName)
        {
            Source = source;
            This = thisObj;
            Arguments = args;
            MethodName = methodName;
        }

        public IArguments Arguments
        {
            get;
            private set;
        }

        public IInstance This
        {
            get;
            private set;
        }

        public string MethodName
        {
            get;
            private set;
        }

        public ISource Source
        {
            get;
            private set;
        }

        public bool Stop
        {
            // Including the source's flag means an exception raised in any call on the same source
            // stops this one too.
            get { return Source.IsException || IsException || HasReturnValue; }
        }

        public IInstance ReturnValue
        {
            get;
            private set;
        }

        public void ClearStop()
        {
            // A set return value cannot be undone, so clearing is refused rather than leaving Stop
            // true.
            if (HasReturnValue)
                throw new NotSupportedException("Cannot restore return value");
            IsException = false;
            Source.CatchException();
        }

        public IReference GetLocalReference(string name)
        {
            // An unknown name yields null instead of throwing, so the caller can continue its
            // lookup elsewhere.
            if (!_locals.ContainsKey(name))
                return null;

            return _locals[name];
        }

        public void DeclareLocalReferencce(string name, IReference reference)
        {
            // Redeclaring a name is reported as an interpreted exception and the first reference
            // is kept.
            if (_locals.ContainsKey(name))
            {
                ThrowException("Cannot declare Reference: "+name+"because it already exist in this context");
            }
            else
                _locals.Add(name, reference);
        }

        public void ThrowException(string message)
        {
            Message = message;
            IsException = true;

            // The prefix marks the message as coming from a call when the source reports it.
            Source.ThrowException("FuncCallException:"+message);

            Trace.WriteLine("FuncCallException: " + message);
        }

        public string Message
        {
            get; private set;
        }

        public bool IsException
        {
            get;
            private set;
        }

        public void SetReturnValue(IInstance instance)
        {
            // Null is rejected; setting a value raises HasReturnValue, which makes Stop true.
            if (instance == null)
                throw new NullReferenceException("Cannot set return value to null");

            ReturnValue = instance;

            HasReturnValue = true;
        }

        public bool HasReturnValue
        {
            get;
            private set;
        }

        public IComponent[] Components
        {
            get 
            {
                return _components.ToArray();
            }
        }

        public IComponentsContainer[] ComponentsContainers
        {
            get 
            {
                return _containers.ToArray();
            }
        }

        public void AddComponent(IComponent component)
        {
            if (component == null)
                throw new NullReferenceException("cannot add null component");

            _components.Add(component);
        }

        public void AddComponentsContainer(IComponentsContainer container)
        {
            if (container == null)
                throw new NullReferenceException("cannot add null container");

            _containers.Add(container);
        }

        public IEditation[] Editations
        {
            get 
            {
                return _editations.ToArray();
            }
        }

        public void AddEditation(IEditation editation)
        {
            if (editation == null)
                throw new NullReferenceException("Editation cannot be null");

            _editations.Add(editation);
        }
    }
}
