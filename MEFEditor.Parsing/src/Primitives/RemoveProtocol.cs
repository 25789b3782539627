/*
 * Pairs the edit transformation that performs a removal with the remove providers that the removal
 * covers.
 */
using System.Collections.Generic;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing.Primitives
{
    class RemoveProtocol : IRemovingProtocol
    {
        public RemoveProtocol(IEditTransformation removeTransf, IEnumerable<IRemoveProvider> removedProviders)
        {
            RemovedProviders = removedProviders;
            RemoveTransformation = removeTransf;
        }


        public IEditTransformation RemoveTransformation { get; private set; }

        public IEnumerable<IRemoveProvider> RemovedProviders { get; private set; }
    }
}
