/*
 * Contract for a source that lists components and whose exceptions can be raised, checked and
 * caught.
 */
namespace MEFEditor.Globals
{
    public interface ISource
    {
        void ThrowException(string message);
        bool IsException { get; }
        void CatchException();
        IComponent[] Components { get; }
    }
}
