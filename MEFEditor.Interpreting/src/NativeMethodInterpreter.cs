/*
 * Runs methods whose instructions are native by casting the invocation's instructions to
 * NativeInstructions and letting them execute with the execution info. It is exported through MEF
 * as the interpreter for the "native_method" language.
 */
using System;
using System.ComponentModel.Composition;

using MEFEditor.ExtensionPoints;

namespace MEFEditor.Interpreting
{
    /// <summary>
    /// executes native methods.
    /// </summary>
    [Export(typeof(IInterpreter))]
    class NativeMethodInterpreter : IInterpreter
    {
        #region IInterpreter Members

        public IInstance InterpretMethod(IInvokeInfo invokeInfo, IExecInfo execInfo)
        {
            var natInvoke = invokeInfo.Instructions as NativeInstructions;

            return natInvoke.Invoke(execInfo);
        }

        public string[] Languages
        {
            // A new array is built on every read, so callers cannot change the reported languages.
            get { return new string[] { "native_method" }; }
        }

        public IInstance InterpretInline(IInvokeInfo invokeInfo, IExecInfo execInfo)
        {
            // Native methods can only be invoked, never inlined.
            throw new NotSupportedException();
        }
        #endregion
    }
}
