/*
 * Carries the state of one interpreted call: the explore point it runs under, the instance acting
 * as this, the arguments and the method name, plus the local variables and the stop flag the
 * interpreter consults.
 */
using System;
using MEFEditor.Globals;

namespace MEFEditor.Interpreting
{
    class FuncCall : IFuncCall
    {
        public FuncCall(Globals.ISource explorePoint,IInstance thisObj, IArguments args, string methodName)
        {
            throw new NotImplementedException();
            
        }

        public IArguments Arguments
        {
            get { throw new NotImplementedException(); }
        }

        public IInstance This
        {
            get { throw new NotImplementedException(); }
        }

        public string MethodName
        {
            get { throw new NotImplementedException(); }
        }

        public Globals.ISource ExplorePoint
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// EvalInstance and EvalDefinition return early while this is set, and EvalInstance then
        /// yields ReturnValue; EvalEvaluable clears it through clearStop before retrying a node as
        /// a definition.
        /// </summary>
        public bool Stop
        {
            get { throw new NotImplementedException(); }
        }

        public IInstance ReturnValue
        {
            get { throw new NotImplementedException(); }
        }

        public void clearStop()
        {
            throw new NotImplementedException();
        }

        public IReference GetLocalReference(string name)
        {
            throw new NotImplementedException();
        }

        public void DeclareLocalReferencce(string name, IReference reference)
        {
            throw new NotImplementedException();
        }

        public void ThrowException(string message)
        {
            throw new NotImplementedException();
        }
    }
}
