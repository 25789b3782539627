using System;
using System.ComponentModel.Composition;

using MEFEditor.ExtensionPoints;

namespace MEFEditor.Interpreting
{
    /// <summary>
    /// Executes the instructions that the semantic parser makes from method bodies.
    /// </summary>
    [Export(typeof(IInterpreter))]
    class SemanticInterpreter : IInterpreter
    {
        #region IInterpreter Members

        /// <summary>
        /// Each call gets its own run, so nested calls through the same interpreter keep their own
        /// locals.
        /// </summary>
        public IInstance InterpretMethod(IInvokeInfo invokeInfo, IExecInfo execInfo)
        {
            var method = invokeInfo.Instructions as ICodeMethod;

            return new InstructionsRun(execInfo).Run(method);
        }

        public string[] Languages
        {
            get { return new string[] { "SemanticTree_v1.0" }; }
        }

        /// <summary>
        /// The semantic parser makes no inline instructions.
        /// </summary>
        public IInstance InterpretInline(IInvokeInfo invokeInfo, IExecInfo execInfo)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
