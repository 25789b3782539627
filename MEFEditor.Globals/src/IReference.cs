/*
 * Named, settable slot for an instance that also acts as an instance.
 */
namespace MEFEditor.Globals
{
    public interface IReference : IInstance, IEditable, IEvaluable
    {
        void Set(IInstance instance);
        IInstance Get { get; }
        string Name { get; }
    }
}
