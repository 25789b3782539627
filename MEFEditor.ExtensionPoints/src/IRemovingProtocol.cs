/*
 * Record of a removal: the resulting transformation and the providers removed, matching the
 * parameters of AfterRemove.
 */
using System.Collections.Generic;
namespace MEFEditor.ExtensionPoints
{
	public interface IRemovingProtocol
	{

		IEditTransformation RemoveTransformation { get; }

		IEnumerable<IRemoveProvider> RemovedProviders { get; }
	}
}
