/*
 * Contract for one available edit: its description, old value, source position, call and whether a
 * given parent accepts it.
 */
namespace MEFEditor.Globals
{
    public interface IEditation
    {
        bool IsPublic { get; }
        bool AcceptParent(object parent);
        string Description { get; }
        string OldValue { get; }
        IPosition Position { get; }
        IFuncCall Call { get; }
    }
}
