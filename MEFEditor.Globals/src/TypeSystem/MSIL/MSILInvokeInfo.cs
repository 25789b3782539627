using MEFEditor.ExtensionPoints;
using Mono.Cecil;

namespace MEFEditor.Globals.TypeSystem.MSIL
{
    /// <summary>
    /// Invoke info of a compiled method; its instructions are the Cecil method definition.
    /// </summary>
    internal class MSILInvokeInfo : IInvokeInfo
    {
        /// <summary>
        /// Dirty info of a method whose body was not loaded.
        /// </summary>
        public MSILInvokeInfo()
        {
            IsDirty = true;
        }

        public MSILInvokeInfo(MethodDefinition method)
        {
            Instructions = method;
        }

        public bool IsDirty { get; private set; }

        public string Language { get { return Constants.Language_MSIL; } }

        public object Instructions { get; private set; }

        public IDependency[] Dependencies { get { return null; } }
    }
}
