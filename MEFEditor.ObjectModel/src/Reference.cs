/*
 * Holds a named variable slot that points at an instance, starting with Null. Set unwraps
 * references, so the slot holds the value behind them. It fills in the type of a var declaration
 * from the first value it stores and moves variable tracking from the old instance to the new one.
 * Removing references are kept in the order they were added. When the first one is removed, the
 * type name is written back before the earliest one still present, so the declaration keeps its
 * type.
 */
using System;
using System.Collections.Generic;
using MEFEditor.Globals;

namespace MEFEditor.ObjectModel
{
    public class Reference : IReference
    {         
        public Reference(string name, string type)
        {
            Name = name;
            _type = type;
        }

        private RemovingReference _lastRemRf;

        private string _type;

        private List<RemovingReference> _declarationChain = new List<RemovingReference>();

        private bool _hasRenewed = false;

        private bool _hasDeclarationRemRef = false;

        private IInstance _instance = new Null();

        public void Set(IInstance instance)
        {
            if (instance is IReference)
                instance = (instance as IReference).Get;

            if (instance == null)
                instance = new Null();

            if (_instance == instance)
                return;

            // Once it is resolved, _type is no longer "var", so only the first stored value
            // decides it; for example, assigning a string gives System.String.
            if (_type == "var")
                _type = instance.Definition.Type;

            IInstance oldInstance = _instance;
            _instance = instance;


            // Tracking moves only when the new value has a removing reference, and both calls
            // share a scope built from it.
            if (instance.LastRemovingReference != null)
            {
                Scope scope = new Scope(instance.LastRemovingReference);
                oldInstance.RemovedFromVariable(this, scope);
                instance.AddedToVariable(this, scope);
            }
        }

        public IInstance Get
        {
            get { return _instance; }
        }

        public RemovingReference[] RemovingReferences
        {
            get { return _instance.RemovingReferences; }
        }

        public void AddRemovingReference(RemovingReference removingReference)
        {
            // Only the first removing reference added gets the AfterRemoved hook; later ones are
            // just recorded.
            if (!_hasDeclarationRemRef)
            {
                removingReference.AfterRemoved += new Action(renewDeclaration);
                _hasDeclarationRemRef = true;
            }

            _lastRemRf = removingReference;
            _declarationChain.Add(removingReference);
            _instance.AddRemovingReference(removingReference);
        }

        private void renewDeclaration()
        {
            // The declaration is renewed at most once for each reference.
            if (_hasRenewed)
                return;
            _hasRenewed = true;

            // Skips entries already removed. If every entry is removed, nothing is written;
            // otherwise the type and a space, e.g. "System.String ", go before the first survivor.
            int i = 0;
            while (_declarationChain.Count > i && _declarationChain[i].WasRemoved)
            {
                i++;
            }

            if (_declarationChain.Count == i)
                return;

            _declarationChain[i].RemovingStrip.BeforeStrip.Write(_type + " ");
        }

        public RemovingReference LastRemovingReference
        {
            // While the slot holds Null, the latest removing reference added to the slot stands in
            // for the instance's own.
            get { return _instance is Null ? _declarationChain[_declarationChain.Count - 1] : _instance.LastRemovingReference; }
        }

        public object RawData
        {
            get { return _instance.RawData; }
        }

        public IInstance EvalMethod(string methodName, IArguments args)
        {
            return (_instance as IEvaluable).EvalMethod(methodName, args);
        }

        public IReference EvalProperty(string property)
        {
            return (_instance as IEvaluable).EvalProperty(property);
        }

        public string Name { get; private set; }

        public void AddedToVariable(IReference reference, Scope scope)
        {
            _instance.AddedToVariable(reference, scope);
        }

        public void RemovedFromVariable(IReference reference, Scope scope)
        {
            _instance.RemovedFromVariable(reference, scope);
        }

        public IInstance EvalBinOperator(string OperatorName, IInstance op2)
        {
            // Assignment goes through Set and returns the reference itself rather than the value.
            // All other operators are evaluated by the held instance.
            if (OperatorName == "=")
            {
                Set(op2);
                return this;
            }

            return _instance.EvalBinOperator(OperatorName, op2);
        }

        public IEditation[] Editations
        {
            get { return _instance.Editations; }
        }
    }
}
