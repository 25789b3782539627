/*
 * Contract for objects that collect named editations and removal references, and can give the
 * scope name of one of their editations.
 */
namespace MEFEditor.Globals
{
    public interface IEditable 
    {
        IEditation[] Editations { get; }
        void AddEditation(string name, IEditation editation);
        string GetScopeNameFor(IEditation editation);
        RemovingReference[] RemovingReferences { get; }
        void AddRemovingReference(RemovingReference removingReference);
        RemovingReference LastRemovingReference { get; }
    }
}
