using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals
{
    /// <summary>
    /// Represents internal assembly
    /// </summary>
    internal interface IInternalAssembly : IAssembly
    {
        TypeSystemManager TypeSystemManager { get; }

        /// <summary>
        /// Returns null when the type is not found. InternalType relies on this and throws for a
        /// missing base type.
        /// </summary>
        InternalType FindTypeInternal(string fullName);
    }
}
