/*
 * Wraps a NativeInvokeInfo as a public method definition, copying its return type, parameters and
 * override, static and constructor flags once in the constructor, so later changes to those flags
 * on the invoke info are not seen.
 */
namespace MEFEditor.ExtensionPoints
{
    public class NativeMethodDefinition : IMethodDefinition
    {
        public string RawName { get; private set; }
        public string ReturnType { get; private set; }
        public bool IsVirtual { get; private set; }
        public IInvokeInfo InvokeInfo { get; private set; }
        public IParameter[] Parameters { get; private set; }
        public bool IsOverride { get; private set; }
        public bool IsStatic { get; protected set; }
        public bool IsConstructor { get; private set; }
        public IArgumentInfo[] CompositionPointArguments { get { return null; } }
        public string[] AvailableNamespaces { get { return null; } }
        public Access Access { get; set; }

        public NativeMethodDefinition(string rawName, NativeInvokeInfo invokeInfo, bool isVirtual = false)
        {
            RawName = rawName;
            ReturnType = invokeInfo.ReturnType;
            this.IsVirtual = isVirtual;
            Parameters = invokeInfo.Parameters;
            IsOverride = invokeInfo.IsOverride;
            IsStatic = invokeInfo.IsStatic;
            IsConstructor = invokeInfo.IsConstructor;
            Access = Access.Public;
            // InvokeInfo is null when the invoke info carries no instructions.
            if (invokeInfo.Instructions == null)
                invokeInfo = null;
            InvokeInfo = invokeInfo;
        }
    }
}
