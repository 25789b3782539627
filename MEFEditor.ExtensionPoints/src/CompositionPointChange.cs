/*
 * Parameterless callback type for the ICompositionPointHandler.Change event, so the event carries
 * no data.
 */
namespace MEFEditor.ExtensionPoints
{
	public delegate void CompositionPointChange();
}
