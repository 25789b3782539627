/*
 * Contract for checking whether an instance can be accepted, and for accepting it.
 */
namespace MEFEditor.Globals
{
    public interface IAcceptable
    {
        bool CanAccept(IInstance instance);
        void Accept(IInstance instance);
    }
}
