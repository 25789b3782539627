/*
 * Tracks one method call during interpretation: it records each executed line, the variable scopes
 * opened and closed on those lines, and the instances they affect into an InterpretedMethod. Lines
 * are chained through SetLine, and the first SetLine also opens the method by putting each
 * parameter and this into scope. The first ExecInfo created for a composition point supplies its
 * entry method, and InvokedFrom links a callee's lines to the caller's current line.
 */
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.Interpreting;
using System;

namespace MEFEditor.Globals.ObjectModel
{
    internal class ExecInfo : IExecInfo
    {
        #region IExecInfo

        public ICompositionPointInfo CompositionPointInfo
        {
            get 
            { 
                return _compPointInfo;
            }
        }

        public ICallInfo CallInfo { get; private set; }

        public IInstance This { get; private set; }

        public IContext Context { get; private set; }

        public IMethod ExecutedMethod { get; private set; }
        
        public IInstance GetMember(string name)
        {
            throw new NotImplementedException();
        }

        public void SetMember(string name, IInstance data)
        {
            throw new NotImplementedException();
        }

        public object GetData(string name)
        {
            return _this.GetData(name);
        }

        public void SetData(string name, object data)
        {
            _this.SetData(name, data);
        }

        public IInterpretedLine CurrentLine
        {
            get 
            {
                // Reading the current line before any SetLine or InvokedFrom call throws.
                if(_currLine == null)
                {
                    throw new NullReferenceException("_currLine cannot be null");
                }
                return _currLine;
            }
        }

        public void BeginScope(IInstance instance, string variableName)
        {
            _interpretedMethod.BeginScope(instance, variableName, _currLine);
            // Every instance entering a scope is also reported to the composition point together
            // with this method.
            _compPointInfo.InstanceAppeared(instance, _interpretedMethod);
        }

        public void EndScope(string variableName)
        {
            _interpretedMethod.EndScope(variableName, _currLine);
        }

        public void SetLine(IPosition start, IPosition end)
        {
            // Each new line is built with the previous one, so lines form a chain in execution
            // order; after InvokedFrom, the first line links to the caller's line.
            _currLine = new InterpretedLine(_interpretedMethod, start, end, _currLine);            
            if(!_methodOpened)
            {
                openMethod(start);
            }
        }

        private void openMethod(IPosition start)
        {            
            var pars = ExecutedMethod.ParametersInfo.Parameters;
            for(int i = 0 ; i < pars.Length ; ++i)
            {
                // Parameters are matched to call arguments by index, so Arguments needs at least
                // as many entries as the method has parameters.
                BeginScope(CallInfo.Arguments[i].Instance, pars[i].Name);
            }
            BeginScope(This, "this");
            _methodOpened = true;
            _interpretedMethod.Start = start;            
        }

        public void AffectedInstance(IInstance instance)
        {
            _currLine.AddAffected(instance);
        }

        internal void CloseMethod()
        {
            if(_interpretedMethod == null)
            {
                return;
            }
            _interpretedMethod.EndMethod(_currLine);                        
        }

        #endregion

        private Instance _this;
        private InterpretedLine _currLine;
        private InterpretedMethod _interpretedMethod;
        private CompositionPointInfo _compPointInfo;
        private bool _methodOpened;
       
        public ExecInfo(Instance thisObject, IMethod method, ICallInfo callInfo, 
            CompositionPointInfo compositionPointInfo)
        {
            _compPointInfo = compositionPointInfo;
            CallInfo = callInfo;
            This = _this = thisObject;
            ExecutedMethod = method;
            Context = new Context(method, ObjectModelManager.GetLanguageDefinition(method.InvokeInfo.Language));
            _interpretedMethod = new InterpretedMethod(Context.Language);
            // Only the first ExecInfo for a composition point sets the entry method; nested calls
            // leave it unchanged.
            if(_compPointInfo.EntryMethod == null)
            {
                _compPointInfo.EntryMethod = _interpretedMethod;
            }
        }

        internal void InvokedFrom(ExecInfo execInfo)
        {
            _currLine = execInfo.CurrentLine as InterpretedLine;
        }
    }
}
