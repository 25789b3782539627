/*
 * Represents a declared variable in interpreted code: it has a name and a declared type, holds the
 * current instance, and forwards removing references and value bookkeeping to that instance. It
 * also keeps the removing references given to it, in order. When the first of them is removed, the
 * type can be written in front of the earliest one still present, so the variable stays declared.
 */
using System;
using System.Collections.Generic;
using MEFEditor.Globals;

namespace MEFEditor.Interpreting
{
    class Reference : IReference
    {
        /// <summary>
        /// Removing references in the order they were added, oldest first.
        /// </summary>
        private Queue<RemovingReference> _declarationChain = new Queue<RemovingReference>();
        private bool _hasDeclarationRemRef = false;
        private IInstance _instance = new Null();
        private string _type;
   
        public Reference(string name, string type)
        {
            Name = name;
            _type = type;
        }
        
        /// <summary>
        /// A null argument becomes a fresh Null, and the early return compares by reference, so it
        /// skips only a re-set of the very same instance. The old instance is told before the new
        /// one.
        /// </summary>
        public void Set(IInstance instance)
        {
            if (instance == null)
                instance = new Null();
            if (_instance == instance)
                return;
            IInstance oldInst = _instance;
            _instance = instance;
            oldInst.RemovedFromVariable(this);
            instance.AddedToVariable(this);
        }

        public IInstance Get
        {
            get { return _instance; }
        }

        public RemovingReference[] RemovingReferences
        {
            get { return _instance.RemovingReferences; }
        }

        /// <summary>
        /// Only the first removing reference gets the AfterRemoved handler; every one is queued and
        /// also passed to the current instance.
        /// </summary>
        public void AddRemovingReference(RemovingReference removingReference)
        {
            if (!_hasDeclarationRemRef)
            {
                removingReference.AfterRemoved += this.renewDeclaration;
                _hasDeclarationRemRef = true;
            }
            _declarationChain.Enqueue(removingReference);
            _instance.AddRemovingReference(removingReference);
        }

        /// <summary>
        /// Drops removed references from the front of the queue, then writes the type and a space
        /// before the oldest one left; with type int, "int " is written in front of it. If all were
        /// removed, nothing is written.
        /// </summary>
        private void renewDeclaration()
        {
            while (_declarationChain.Count > 0 && _declarationChain.Peek().WasRemoved)
                _declarationChain.Dequeue();
            if (_declarationChain.Count == 0)
                return;
            _declarationChain.Peek().RemovingStrip.BeforeStrip.Write(this._type + " ");
        }

        public RemovingReference LastRemovingReference
        {
            get { return _instance.LastRemovingReference; }
        }

        public Globals.IDefinition Definition
        {
            get { throw new NotImplementedException(); }
        }

        public object RawData
        {
            get { throw new NotImplementedException(); }
        }

        public Globals.IEditable[] Children
        {
            get { throw new NotImplementedException(); }
        }

        public Globals.IEditation GetEditation(string name)
        {
            throw new NotImplementedException();
        }

        public void AddEditation(string name, Globals.IEditation editation)
        {
            throw new NotImplementedException();
        }

        public string GetScopeNameFor(Globals.IEditation editation)
        {
            throw new NotImplementedException();
        }

        public IInstance EvalMethod(string methodName, IArguments args)
        {
            throw new NotImplementedException();
        }

        public IReference EvalProperty(string property)
        {
            throw new NotImplementedException();
        }

        public string Name
        {
            get;private set;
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
