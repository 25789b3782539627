/*
 * Extends an assembly with its types manager and with a lookup that returns types as InternalType.
 */
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.TypeSystem;
using MEFEditor.Globals.TypeSystem.Internals;

namespace MEFEditor.Globals
{
    /// <summary>
    /// Represents internal assembly
    /// </summary>
    internal interface IInternalAssembly : IAssembly
    {
        TypesManager TypesManager { get; }

        InternalType FindTypeInternal(string fullName);
    }
}
