/*
 * Delegate type of IRemoveProvider.AfterRemove; it takes the current transformation and the
 * removed providers, and returns a transformation.
 */
using System.Collections.Generic;

namespace MEFEditor.ExtensionPoints
{
	public delegate IEditTransformation AfterRemove(IEditTransformation origTransformation, IEnumerable<IRemoveProvider> removedProviders);
}
