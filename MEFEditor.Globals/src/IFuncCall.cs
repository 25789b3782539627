/*
 * Contract for the context of one evaluated call: its arguments, this instance, method name and
 * source, a stop flag that can be cleared, a settable return value, named local references, raised
 * exceptions, and the components, containers and editations it holds.
 */
namespace MEFEditor.Globals
{
    public interface IFuncCall
    {
        IArguments Arguments { get; }
        IInstance This { get; }
        string MethodName { get; }
        ISource Source { get; }
        bool Stop { get; }
        void ClearStop();
        void SetReturnValue(IInstance instance);
        IInstance ReturnValue { get; }
        bool HasReturnValue { get; }
        IReference GetLocalReference(string name);
        void DeclareLocalReferencce(string name, IReference reference);
        void ThrowException(string message);
        IComponent[] Components { get; }
        void AddComponent(IComponent component);
        IComponentsContainer[] ComponentsContainers { get; }
        void AddComponentsContainer(IComponentsContainer container);
        IEditation[] Editations { get; }
    }
}
