/*
 * Implements IDefinition for one kind of value; every member, covering construction, method,
 * property and operator calls, child lookup and evaluation, throws NotImplementedException as soon
 * as it is called, so no instance or reference is ever returned.
 */
using System;
using MEFEditor.Globals;

namespace MEFEditor.Interpreting
{
    /// <summary>
    /// Definition used for the string and int values registered in InstanceFactory.
    /// </summary>
    class StringDef : IDefinition
    {
        public IInstance Construct(IArguments args)
        {
            throw new NotImplementedException();
        }

        public IInstance CallMethod(IInstance thisObj, string methodName, IArguments args)
        {
            throw new NotImplementedException();
        }

        public IReference CallProperty(IInstance thisObj, string propertyName)
        {
            throw new NotImplementedException();
        }

        public IInstance CallBinOperator(IInstance op1, string OperatorName, IInstance op2)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The prefix flag defaults to true, so a caller that omits it asks for the prefix form of
        /// the unary operator.
        /// </summary>
        public IInstance CallUnOperator(IInstance op1, string OperatorName, bool prefix = true)
        {
            throw new NotImplementedException();
        }

        public IDefinition GetDefinition(string childName)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        /// Unlike CallMethod and CallProperty, which receive the target as thisObj, EvalMethod and
        /// EvalProperty take no target instance.
        /// </summary>
        public IInstance EvalMethod(string methodName, IArguments args)
        {
            throw new NotImplementedException();
        }

        public IReference EvalProperty(string property)
        {
            throw new NotImplementedException();
        }
    }
}
