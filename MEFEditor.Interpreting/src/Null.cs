/*
 * Stands for the null value in interpreted code. InstanceFactory.GetValue returns a new one for
 * the literal null or for empty node text, and Reference holds one before anything is assigned and
 * whenever it is set to null; each of these is a separate object rather than a shared one.
 */
using System;
using MEFEditor.Globals;

namespace MEFEditor.Interpreting
{
    /// <summary>
    /// Null instance.
    /// </summary>
    class Null : IInstance
    {
        public IDefinition Definition
        {
            get { throw new NotImplementedException(); }
        }

        public object RawData
        {
            get { throw new NotImplementedException(); }
        }

        public IEditable[] Children
        {
            get { throw new NotImplementedException(); }
        }

        public IEditation GetEditation(string name)
        {
            throw new NotImplementedException();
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

        public void AddRemovingReference(RemovingReference removingReference)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reference forwards its own LastRemovingReference and RemovingReferences here while it
        /// holds a Null.
        /// </summary>
        public RemovingReference LastRemovingReference
        {
            get { throw new NotImplementedException(); }
        }

        public IInstance EvalMethod(string methodName, IArguments args)
        {
            throw new NotImplementedException();
        }

        public IReference EvalProperty(string property)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Reference.Set calls RemovedFromVariable on the Null it replaces and AddedToVariable on a
        /// Null it stores.
        /// </summary>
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
