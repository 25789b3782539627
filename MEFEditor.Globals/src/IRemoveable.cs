/*
 * Contract for an object that removes itself in one call.
 */
namespace MEFEditor.Globals
{
    public interface IRemoveable
    {
        void Remove();
    }
}
