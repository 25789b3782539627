/*
 * Result returned by ICompositionPointHandler.Execute: instances, entry method, an invalidation
 * flag, an error entry, and call and instance counts.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IExecutionData {

		IInstance[] WithoutParentInstances { get; }

		IInstance[] ExploredInstances { get; }

		IInterpretedMethod EntryMethod { get; }

		bool Invalidated { get; }

		ILogEntry Error { get; }

		int CallCount { get; }

		int InstanceCount { get; }
	}
}
