/*
 * Offers a single Remove editation that applies every registered remove provider in turn.
 * Providers are accepted only while the editation is active and only from lines in the scope
 * method given at construction. The AfterRemove callbacks of everything removed run last, and each
 * receives the full list of removed providers.
 */
using System;
using System.Collections.Generic;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals.Editations
{
    /// <summary>
    /// Edita. pro mazani instanci
    /// </summary>
    internal class InstanceRemoveEditation : IEditation
    {
        /// <summary>
        /// scope pro mazani provideru
        /// </summary>
        public readonly IInterpretedMethod RemoveScopeMethod;

        /// <summary>
        /// Once cleared by Deactivate, it stays false; no member sets it back.
        /// </summary>
        bool _isActive = true;

        public bool IsActive
        {
            get { return _isActive; }
        }

        List<IRemoveProvider> _remProviders = new List<IRemoveProvider>();

        public InstanceRemoveEditation(IInterpretedMethod removeScopeMethod)
        {
            RemoveScopeMethod = removeScopeMethod;
        }


        public void AddRemovingProvider(IRemoveProvider provider, IInterpretedLine affectedLine)
        {
            if (!IsActive)
                return;

            // Methods are compared by reference.
            if (affectedLine.ContainingMethod != RemoveScopeMethod)
                return;

            _remProviders.Add(provider);
        }


        public IEditTransformation MakeTransformation(IEditTransformation origTransformation)
        {
            IEditTransformation transform = origTransformation;
            // Callbacks are collected and run only after all providers are processed, so each one
            // sees the complete removed list.
            List<AfterRemove> afters = new List<AfterRemove>();
            List<IRemoveProvider> removed = new List<IRemoveProvider>();
            foreach (var provider in _remProviders)
            {
                // Each removal starts from the transformation left by the previous one, so
                // positions stay consistent across successive removals.
                IRemovingProtocol proto = StandardEditations.Remove(provider, transform);
                afters.AddRange(getAfterRemove(proto));
                removed.AddRange(proto.RemovedProviders);
                transform = proto.RemoveTransformation;
            }
            //prosli vsechny
            foreach (var afterRemove in afters)
                transform = afterRemove(transform, removed);
            return transform;
        }


        /// <summary>
        /// Collects the non-null AfterRemove of each provider the protocol reports as removed, which may
        /// include more than the one requested.
        /// </summary>
        private IEnumerable<AfterRemove> getAfterRemove(IRemovingProtocol protocol)
        {
            List<AfterRemove> rem = new List<AfterRemove>();
            foreach (var provider in protocol.RemovedProviders)
            {
                if (provider.AfterRemove == null)
                    continue;

                rem.Add(provider.AfterRemove);
            }
            return rem;
        }
        public void Deactivate()
        {
            _isActive = false;
        }


        public string MenuEntry
        {
            get { return "Remove"; }
        }
    }
}
