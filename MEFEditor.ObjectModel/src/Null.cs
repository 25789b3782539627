/*
 * Gives a placeholder instance for a null value. Its raw data is null, and evaluating methods,
 * properties and operators yields null. Recording calls such as AddRemovingReference or
 * AddedToVariable do nothing. VoidInst reuses the same behaviour unchanged.
 */
using MEFEditor.Globals;
using System;

namespace MEFEditor.ObjectModel
{
    public class Null : IInstance
    {
  

        public IDefinition Definition
        {
            get { throw new NotImplementedException(); }
        }

        public object RawData
        {
            get { return null; }
        }

        public IInstance[] Children
        {
            get { throw new NotImplementedException(); }
        }

        public void AddEditation(string name, IEditation editation)
        {
            throw new NotImplementedException();
        }

        public string GetScopeNameFor(IEditation editation)
        {
            throw new NotImplementedException();
        }

        public RemovingReference[] RemovingReferences
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The reference is not kept.
        /// </summary>
        public void AddRemovingReference(RemovingReference removingReference)
        {
            
        }

        /// <summary>
        /// Nothing sets this, so it stays null.
        /// </summary>
        public RemovingReference LastRemovingReference
        {

            get;
            private set;
        }

       

        /// <summary>
        /// A method call on this value yields null instead of a result instance.
        /// </summary>
        public IInstance EvalMethod(string methodName, IArguments args)
        {
            return null;
        }

        public IReference EvalProperty(string property)
        {
            return null;
        }

        public void AddedToVariable(IReference reference, Scope scope)
        {
           
        }

        public void RemovedFromVariable(IReference reference, Scope scope)
        {
            
        }

        public IInstance EvalBinOperator(string OperatorName, IInstance op2)
        {
            return null;
        }

        public IInstance EvalUnOperator(string OperatorName, bool prefix = true)
        {
            return null;
        }

        public IEditation[] Editations
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Null, like the other empty results here.
        /// </summary>
        public IFuncCall[] CompositionPoints
        {
            get { return null; }
        }


        public void AddCompositionPoint(IFuncCall call)
        {
            
        }
    }

    /// <summary>
    /// Adds no members; it differs from Null only in its runtime type.
    /// </summary>
    public class VoidInst : Null
    {

    }
}
