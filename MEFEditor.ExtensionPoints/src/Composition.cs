/*
 * Contracts for composition: component providers expose composition points and component types and
 * signal changes, a cache connector stores data under a key with a dependency, and export and
 * import definitions each carry a contract string.
 */
using System;

namespace MEFEditor.ExtensionPoints
{
    public interface IComponentProvider
    {
        ICompositionPointHandler[] CompositionPoints { get; }
        /// <summary>
        /// The handler type takes no arguments, so listeners must read CompositionPoints again to
        /// see the new state.
        /// </summary>
        event CompositionPointsChange Change;
        IType[] Components { get; }
    }

    public interface IComponent
    {
        IType Type { get; }
    }

    public interface IDataCacheConnector
    {
        object GetData(object key);
        void SetData(object key, object value, IDependency dependency);
    }

    public delegate void DirectLoader(IExecInfo info, object data);

    public delegate void CompositionPointsChange();

    public interface IExpDefinition
    {
        string Contract { get; }
    }

    public interface IImpDefinition
    {
        string Contract { get; }
    }
}
