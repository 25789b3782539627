/*
 * Gives a type's direct-load routine an execution context that has only a this instance and a
 * composition point, with no executing method or call behind it. Named data reads and writes go
 * straight to the wrapped instance, while the method- and call-related members throw.
 */
using MEFEditor.ExtensionPoints;
using System;

namespace MEFEditor.Globals.ObjectModel
{
    internal class DirectLoadExecInfo : IExecInfo
    {
        #region IExecInfo

        public IInstance This { get; private set; }

        public ICompositionPointInfo CompositionPointInfo { get; private set; }

        /// <summary>
        /// Data reads and writes are delegated to the instance rather than kept in this object.
        /// </summary>
        public object GetData(string name)
        {
            return _instance.GetData(name);
        }

        public void SetData(string name, object data)
        {
            _instance.SetData(name, data);
        }

        /// <summary>
        /// No method is being run during a direct load, so asking for it throws
        /// NotSupportedException rather than returning null.
        /// </summary>
        public IMethod ExecutedMethod
        {
            get 
            { 
                throw new NotSupportedException("ExecutedMethod is inaccessible in direct instance load");
            }
        }

        public ICallInfo CallInfo
        {
            get 
            { 
                throw new NotSupportedException("CallInfo is inaccessible in direct instance load");
            }
        }

        public IContext Context
        {
            get 
            {
                throw new NotImplementedException();
            }
        }

        public IInterpretedLine CurrentLine
        {
            get 
            {
                throw new NotImplementedException();
            }
        }

        public void SetLine(IPosition start, IPosition end)
        {
            throw new NotImplementedException();
        }

        public void BeginScope(IInstance instance, string variableName)
        {
            throw new NotImplementedException();
        }

        public void EndScope(string variableName)
        {
            throw new NotImplementedException();
        }

        public void CloseMethod()
        {
            throw new NotImplementedException();
        }

        public void AffectedInstance(IInstance instance)
        {
            throw new NotImplementedException();
        }

        #endregion

        private Instance _instance;

        public DirectLoadExecInfo(ICompositionPointInfo compositionPointInfo, Instance thisObj)
        {
            // The same object is exposed as This and kept as the concrete Instance that the data
            // calls use.
            This = _instance = thisObj;
            CompositionPointInfo = compositionPointInfo;
        }
    }
}
