/*
 * Named handler that produces IExecutionData through Execute and exposes a parameterless Change
 * event.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface ICompositionPointHandler
	{

		string Name { get; }

		event CompositionPointChange Change;

		IExecutionData Execute();
	}
}
