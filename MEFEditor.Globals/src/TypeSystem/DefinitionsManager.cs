/*
 * Keeps the type definitions of one TypesManager by generic signature. A lookup first maps an
 * alias to its signature, then checks the added definitions, then the requested ones, and only
 * then asks the DefinitionRequest handler, caching a non-null answer. Both added and requested
 * definitions are watched through DependencyManager, so when their dependencies fire,
 * SignatureInvalidation reports the signature. InvalidateSignature removes only a requested entry,
 * so added definitions are never dropped by it.
 */
using System;
using System.Collections.Generic;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.DependencyHandling;

namespace MEFEditor.Globals.TypeSystem {
    /// <summary>
    /// Type definitions of one TypesManager by generic signature. Added definitions stay; requested
    /// ones (from tickets) are cached until their signature is invalidated.
    /// </summary>
    internal class DefinitionsManager {
        public DefinitionsManager(TypesManager typesManager) {
            _typesManager = typesManager;
        }

        /// <summary>
        /// Raised when the dependencies of a definition fire.
        /// </summary>
        public event Action<string> SignatureInvalidation;

        /// <summary>
        /// Asked for a signature that has no definition here.
        /// </summary>
        public event Func<string, ITypeDefinition> DefinitionRequest;

        public string GetRawname(string signature) {
            var definition = GetDefinition(signature);
            return definition == null ? null : definition.RawName;
        }

        public ITypeDefinition GetDefinition(string signature) {
            string aliased;
            // An alias points to the signature of the added definition that declared it, so both
            // names reach the same entry.
            if(_aliases.TryGetValue(signature, out aliased))
                signature = aliased;

            ITypeDefinition definition;
            // For one signature, an added definition wins over a requested one.
            if(_added.TryGetValue(signature, out definition) || _requested.TryGetValue(signature, out definition))
                return definition;
            if(DefinitionRequest == null)
                return null;

            definition = DefinitionRequest(signature);
            // A missing handler or a null answer caches nothing, so the next lookup for that
            // signature asks again.
            if(definition == null)
                return null;
            _requested[signature] = definition;
            watch(signature, definition);
            return definition;
        }

        public void InvalidateSignature(string signature) {
            _requested.Remove(signature);
        }

        public void AddDefinition(ITypeDefinition definition) {
            var signature = GenericInfo.GetSignature(definition.RawName);
            // A later definition with the same signature replaces the earlier one, and its alias
            // is remapped.
            _added[signature] = definition;
            if(definition.Alias != null)
                _aliases[definition.Alias] = signature;
            watch(signature, definition);
        }

        private void watch(string signature, ITypeDefinition definition) {
            // The callback only raises the event; removing the entry is left to
            // InvalidateSignature.
            DependencyManager.Add(this, () => {
                if(SignatureInvalidation != null)
                    SignatureInvalidation(signature);
            }, definition.Dependencies);
        }

        private TypesManager _typesManager;
        private Dictionary<string, ITypeDefinition> _added = new Dictionary<string, ITypeDefinition>();
        private Dictionary<string, ITypeDefinition> _requested = new Dictionary<string, ITypeDefinition>();
        private Dictionary<string, string> _aliases = new Dictionary<string, string>();
    }
}
