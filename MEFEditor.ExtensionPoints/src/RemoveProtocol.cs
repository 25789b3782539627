/*
 * Pairs the edit transformation performing a removal with the removed providers; both are fixed in
 * the constructor and stored as given.
 */
using System.Collections.Generic;

namespace MEFEditor.ExtensionPoints
{
    class RemoveProtocol : IRemovingProtocol
    {
        public IEditTransformation RemoveTransformation { get; private set; }
        public IEnumerable<IRemoveProvider> RemovedProviders { get; private set; }

        public RemoveProtocol(IEditTransformation removeTransf, IEnumerable<IRemoveProvider> removedProviders)
        {
            RemovedProviders = removedProviders;
            RemoveTransformation = removeTransf;
        }
    }
}
