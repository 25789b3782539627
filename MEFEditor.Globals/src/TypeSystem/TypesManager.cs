/*
 * Builds InternalType objects on first lookup and caches them, taking each type's definition from
 * a DefinitionsManager keyed by the type's generic signature. FindType serves cached types by full
 * name or alias and otherwise builds one, preloads its routines and registers it under its full
 * name, its alias and its signature. Invalidating a signature, whether raised by the definitions
 * manager or by removing a ticket, drops every type built from it, raises TypeInvalidate for each
 * and clears the shared invoke cache.
 */
using System;
using System.Collections.Generic;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.CacheSystem;
using MEFEditor.Globals.DependencyHandling;
using MEFEditor.Globals.Tools;
using MEFEditor.Globals.TypeSystem.Internals;

namespace MEFEditor.Globals.TypeSystem {
    /// <summary>
    /// Reports that the type with the given full name was dropped from the cache.
    /// </summary>
    internal delegate void TypeInvalidate(string fullname);

    internal class TypesManager {
        /// <summary>
        /// Both event hookups happen before any lookup, so signature invalidations reach this cache
        /// and, with tickets, definition requests reach the ticket manager; without tickets
        /// _ticketMan stays null.
        /// </summary>
        public TypesManager(IInternalAssembly parentAssembly, bool supportTickets) {
            _assembly = parentAssembly;
            _supportTickets = supportTickets;
            _defMan = new DefinitionsManager(this);
            _defMan.SignatureInvalidation += invalidateSignature;

            if(_supportTickets) {
                _ticketMan = new TicketsManager();
                _defMan.DefinitionRequest += _ticketMan.GetDefinition;
            }
        }

        public InternalType FindType(string fullname) {
            InternalType result;
            if(_types.TryGetValue(fullname, out result))
                return result;

            // A miss builds the type; null comes back when no definition exists or building fails,
            // and nothing is cached then, so a later call tries again.
            return createIfLazy(fullname);
        }

        public string GetRawname(string signature) {
            return _defMan.GetRawname(signature);
        }

        public void SetTicket(TypeTicket ticket) {
            if(!_supportTickets)
                throw new NotSupportedException("Adding tickets is not supported in this manager");
            _ticketMan.SetTicket(ticket);
        }

        public void InvalidateTicket(string rawname) {
            if(!_supportTickets)
                throw new NotSupportedException("Removing tickets is not supported in this manager");
            // Tickets are removed by signature, so the raw name is converted first; invalidating
            // afterwards drops the cached definition and every type built from it.
            var signature = GenericInfo.GetSignature(rawname);
            _ticketMan.RemoveTicket(signature);
            invalidateSignature(signature);
        }

        public event TypeInvalidate TypeInvalidate;

        private InternalType createIfLazy(string fullname) {
            var signature = GenericInfo.GetSignature(fullname);
            var typeDef = _defMan.GetDefinition(signature);
            if(null == typeDef) // neither cached and parsed type nor cached definition is available
                return null;
            // An alias is built and cached under the definition's raw name.
            if(typeDef.Alias == fullname && typeDef.RawName != fullname)
                return FindType(typeDef.RawName);

            var genericInfo = Primitives.TypeSystemInfo.Create(_assembly, fullname);
            if(null == genericInfo) {
                Log.Warning("Building Generic info from {0} hasn't suceeded", fullname);
                return null;
            }

            var newType = new InternalType(_assembly, typeDef, genericInfo);
            System.Diagnostics.Debug.Assert(newType.FullName == fullname || newType.Alias == fullname);

            var connector = new Primitives.TypeLoadingConnector(newType);
            // On failure the type has not yet been added to either map, so the cache never holds a
            // half-built type.
            if(!typeDef.PreloadRoutines(connector, _assembly)) {
                Log.Error("Preload routines failed for type {0}", newType.FullName);
                return null;
            }

            _types.Add(newType.FullName, newType);
            // Registering by signature lets one invalidation find every type built from the same
            // definition.
            _sigToTypes.Add(signature, newType);
            if(null != newType.Alias)
                _types.Add(newType.Alias, newType);

            hookTypeDependencies(newType);
            return newType;
        }

        private void hookTypeDependencies(InternalType type) {
        }

        private void invalidateSignature(string signature) {
            // The cached definition goes first, then the signature entry, so a later FindType
            // neither rebuilds from the old definition nor finds the old types.
            _defMan.InvalidateSignature(signature);

            var types = _sigToTypes.Get(signature);
            if(null == types)
                return;

            _sigToTypes.Remove(signature);
            foreach(var type in types)
                invalidateType(type);
        }

        private void invalidateType(InternalType type) {
            // Both keys must go, otherwise a lookup by alias would still return the dropped type.
            _types.Remove(type.FullName);
            if(null != type.Alias)
                _types.Remove(type.Alias);

            if(null != TypeInvalidate)
                TypeInvalidate(type.FullName);
            // Parsed methods hold the types they resolved, and what looked the type up by name
            // has to run again.
            InvokeInfoCache.Clear();
            DependencyManager.OnStructure(type.FullName);
        }

        internal void AddDefinition(ITypeDefinition definition) {
            _defMan.AddDefinition(definition);
        }

        private Dictionary<string, InternalType> _types = new Dictionary<string, InternalType>();
        private MultiDictionary<string, InternalType> _sigToTypes = new MultiDictionary<string, InternalType>();

        private IInternalAssembly _assembly;
        
        private DefinitionsManager _defMan;
        private TicketsManager _ticketMan;
        private bool _supportTickets;
    }
}
