/*
 * Gives the basic runtime model for interpreted values. Instance pairs a definition with raw data
 * and hands every method, property and operator evaluation to that definition. Alongside this it
 * keeps named editations, removing references in the order added, and per-call maps of which
 * variable held it at which source offset. ObjectDef is the base definition: it answers only
 * GetHashCode, ToString and Equals on the raw data and the == operator. It returns null for
 * anything else, so a null result means the request was not handled.
 */
using MEFEditor.Globals;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Primitives;
using System.Linq;

namespace MEFEditor.ObjectModel
{
    public class Instance : IInstance
    {
        
        private IDefinition _definition;

        public Instance(IDefinition definition, object data)
        {
            _definition = definition;
            RawData = data;
        }

        public MEFEditor.Globals.IInstance[] Children
        {
            get
            {
                return _children.ToArray();
            }
        }

        public IDefinition Definition
        {
            get { return _definition; }
        }

        /// <summary>
        /// Passes this instance as the receiver, so the definition works on its raw data.
        /// </summary>
        public IInstance EvalMethod(string methodName, IArguments args)
        {
            return _definition.CallMethod(this,methodName,args);
        }

        public IReference EvalProperty(string property)
        {
            return _definition.CallProperty(this, property);
        }


        /// <summary>
        /// Finds the variable name that held this instance at the editation's position in its call.
        /// Scope offsets are sorted, so the last entry whose offset is not past the start offset
        /// wins; with names at offsets 10 and 40 and a start of 25, the result is the name at 10.
        /// Returns null when the call never stored this instance, or no longer held it there.
        /// </summary>
        public string GetScopeNameFor(IEditation editation)
        {
            if (!_scopes.ContainsKey(editation.Call)) return null;
            SortedList<int,string> scope = _scopes[editation.Call];
            string name = null;
            foreach (var item in scope)
            {
                if (item.Key > editation.Position.StartOffset)
                {
                    break;
                }
                name = item.Value;
            }

            return name;
        }

        private object _data;

        public object RawData
        {
            get { return _data; }
            private set { _data = value; }
        }

        /// <summary>
        /// Per call, a sorted map from source offset to the variable name assigned there; null where
        /// the instance was taken out of its variable.
        /// </summary>
        Dictionary<IFuncCall, SortedList<int, string>> _scopes = new Dictionary<IFuncCall, SortedList<int, string>>();

       

        /// <summary>
        /// Kept in the order added; LastRemovingReference reads the end of this list.
        /// </summary>
        private List<RemovingReference> _remRefs = new List<RemovingReference>();

        Dictionary<string, IEditation> _edits = new Dictionary<string, IEditation>();

        public void AddEditation(string name, IEditation editation)
        {
            // A second editation under an existing name replaces the first, so each name keeps one
            // entry.
            if (_edits.ContainsKey(name))
            {
                _edits[name] = editation;
            }
            else
                _edits.Add(name, editation);
        }

        List<IInstance> _children = new List<IInstance>();

        private HashSet<IFuncCall> _comPoints = new HashSet<IFuncCall>();

        public RemovingReference[] RemovingReferences
        {
            get {
                return _remRefs.ToArray();
            }
        }

        public void AddRemovingReference(RemovingReference removingReference)
        {
            _remRefs.Add(removingReference);
        }

        public RemovingReference LastRemovingReference
        {
            get
            {
                // Null when no removing reference has been added yet.
                if (_remRefs.Count == 0) return null;
                return _remRefs[_remRefs.Count - 1];
            }
        }

        /// <summary>
        /// Recording the same offset again within one call (a loop) keeps the latest name.
        /// </summary>
        public void AddedToVariable(IReference reference, Scope scope)
        {
            // The per-call map is created on first use.
            if (!_scopes.ContainsKey(scope.Call)) _scopes.Add(scope.Call, new SortedList<int, string>());
            _scopes[scope.Call][scope.Offset] = reference.Name;
        }

        public void RemovedFromVariable(IReference reference, Scope scope)
        {
           // From the scope's offset on, the variable no longer names this instance.
           if (_scopes.ContainsKey(scope.Call)) _scopes[scope.Call][scope.Offset] = null;
        }

        public IInstance EvalBinOperator(string OperatorName, IInstance op2)
        {
            return _definition.CallBinOperator(this, OperatorName, op2);
        }

        public IInstance EvalUnOperator(string OperatorName, bool prefix = true)
        {
            return _definition.CallUnOperator(this, OperatorName, prefix);
        }

        public IEditation[] Editations
        {
            get
            {
                return _edits.Values.ToArray();
            }
        }
    }

    public abstract class ObjectDef : IDefinition
    {
        public abstract string Type { get; }

        public abstract IInstance Construct(IArguments args);

        /// <summary>
        /// Each implicit construction gets a new plain object as raw data, so two such instances
        /// are unequal under Equals on raw data.
        /// </summary>
        public virtual MEFEditor.Globals.IInstance ImplicitConstruct()
        {
            return new Instance(this, new object());
        }

        /// <summary>
        /// Uses obj1's own Equals, so the comparison follows the first value's type.
        /// </summary>
        private bool _equals(object obj1, object obj2)
        {
            return obj1.Equals(obj2);
        }

        /// <summary>
        /// Each case checks the argument count and leaves result null on a mismatch. ToString with
        /// one argument or Equals with two therefore returns null, the same as an unknown method
        /// name.
        /// </summary>
        public virtual IInstance CallMethod(IInstance thisObj, string methodName, IArguments args)
        {
            // Checked before the switch, so even an unhandled name on a null receiver throws.
            if (thisObj == null) throw new NullReferenceException("Cannot call method on null");
            IInstance result = null;
            object other;
            switch (methodName)
            {
                case nameof(GetHashCode):
                    if (args.Count != 0) break;
                    // The hash and text come from the raw data, not from the instance wrapper.
                    result = InstanceFactory.CreateValue(thisObj.RawData.GetHashCode());
                    break;
                case nameof(ToString):
                    if (args.Count != 0) break;
                    result = InstanceFactory.CreateValue(thisObj.RawData.ToString());
                    break;
                case nameof(Equals):
                    if(args.Count != 1)break;
                    // When argument 0 cannot be read as an object, Equals falls through with a
                    // null result.
                    if (!args.TryGet<object>(0, out other)) break;
                    result = InstanceFactory.CreateValue(_equals(thisObj.RawData, other));
                    break;
            }
            return result;
        }

        public virtual IReference CallProperty(IInstance thisObj, string propertyName)
        {
            return null;
        }

        /// <summary>
        /// Only == is handled, and here the two instance objects themselves are compared, not their
        /// raw data. Any other operator returns null.
        /// </summary>
        public virtual IInstance CallBinOperator(IInstance op1, string OperatorName, IInstance op2)
        {
            IInstance result = null;
            switch (OperatorName)
            {
                case "==":
                    result = InstanceFactory.CreateValue(_equals(op1, op2));
                    break;
            }
            return result;
        }

        /// <summary>
        /// Not virtual, so derived definitions cannot supply unary operators by overriding this
        /// method.
        /// </summary>
        public IInstance CallUnOperator(IInstance op1, string OperatorName, bool prefix = true)
        {
            return null;
        }

        public virtual IDefinition GetDefinition(string childName)
        {
            return null;
        }

        /// <summary>
        /// These evaluate on the definition itself and always return null.
        /// </summary>
        public IInstance EvalMethod(string methodName, IArguments args)
        {
            return null;
        }

        public IReference EvalProperty(string property)
        {
            return null;
        }
    }

    /// <summary>
    /// Adds nothing to ObjectDef; it is abstract, so it is not instantiated directly.
    /// </summary>
    abstract class ComposablePartCatalogDef : ObjectDef
    {
    }
}
