/*
 * Represents a value during interpretation. An Instance pairs the definition that gives it
 * behaviour with its raw data, and forwards method and property evaluation to that definition with
 * itself as this. Raw data may be any object, such as a string, an int or a DirectoryCatalog; only
 * InstanceData also exposes children. Scope names are kept per call as offset-ordered lists and
 * looked up by an editation's position.
 */
using System;
using System.Collections.Generic;
using MEFEditor.Globals;

namespace MEFEditor.Interpreting
{
    class InstanceData
    {
        public IEditable[] Children
        {
            get { throw new NotImplementedException(); }
        }
    }


    class Instance : IInstance
    {
        /// <summary>
        /// Per call, maps a source offset to the name of the scope starting there; SortedList keeps
        /// the offsets ascending, which GetScopeNameFor relies on.
        /// </summary>
        Dictionary<IFuncCall, SortedList<int, string>> _scopes = new Dictionary<IFuncCall, SortedList<int, string>>();
        private IDefinition _definition;
        private InstanceData _data;

        /// <summary>
        /// The data is kept twice: RawData holds it as given, and _data holds it only when it is
        /// InstanceData, so a string or DirectoryCatalog instance reports null Children.
        /// </summary>
        public Instance(IDefinition definition, object data)
        {
            _definition = definition;
            _data = data as InstanceData;
            RawData = data;
        }

        public IEditable[] Children
        {
            get { return (_data == null) ? null : _data.Children; }
        }

        public IEditation GetEditation(string name)
        {
            throw new NotImplementedException();
        }

        public IDefinition Definition
        {
            get { return _definition; }
        }

        public IInstance EvalMethod(string methodName, IArguments args)
        {
            return _definition.CallMethod(this, methodName, args);
        }

        public IReference EvalProperty(string property)
        {
            return _definition.CallProperty(this, property);
        }

        /// <summary>
        /// Returns the scope of the last offset not beyond the editation's start: with scopes at 0,
        /// 10 and 20, a start offset of 15 gives the one at 10 and 5 gives the one at 0. A start
        /// before the first offset, or a call with no scopes, gives null.
        /// </summary>
        public string GetScopeNameFor(IEditation editation)
        {
            if (!_scopes.ContainsKey(editation.Call))
                return null;
            SortedList<int, string> scopesOfCall = _scopes[editation.Call];
            string retValue = null;
            foreach (KeyValuePair<int,string> kvp in scopesOfCall)
            {
                if (kvp.Key > editation.Position.StartOffset)
                {
                    break;
                }
                retValue = kvp.Value;
            }
            return retValue;
        }

        public object RawData
        {
            get;
            private set;
        }

        public void AddEditation(string name, IEditation editation)
        {
            throw new NotImplementedException();
        }

        public RemovingReference[] RemovingReferences
        {
            get { throw new NotImplementedException(); }
        }

        public void AddRemovingReference(RemovingReference removingReference)
        {
            throw new NotImplementedException();
        }

        public RemovingReference LastRemovingReference
        {
            get { throw new NotImplementedException(); }
        }

        public void AddedToVariable(IReference reference)
        {
            throw new NotImplementedException();
        }

        public void RemovedFromVariable(IReference reference)
        {
            throw new NotImplementedException();
        }
    }
}
