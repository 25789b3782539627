/*
 * Keeps the type system of one assembly: definitions and tickets are registered under the
 * signature of their raw name, and concrete types are built lazily the first time FindTypeInternal
 * asks for a full name. A built type is stored under its full name and alias, grouped by signature
 * in _fullNames, and given a Component if it carries component information. Removing a signature
 * drops every type built from it along with its ticket and definition. Removing a name or adding a
 * ticket fires, then forgets, the handlers registered for that signature with AddDependency.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MEFEditor.ExtensionPoints;
using System.IO;
using MEFEditor.Globals.ComponentModel;

namespace MEFEditor.Globals
{    
    internal class TypeSystemManager : ITypeProvider
    {
        #region ITypeProvider

        public IType FindType(string fullName)
        {            
            return FindTypeInternal(fullName);
        }

        #endregion

        /// <summary>
        /// The assembly handed to every built type and component.
        /// </summary>
        private IInternalAssembly _assembly;

        /// <summary>
        /// fullNames without alias
        /// </summary>
        private Dictionary<string, InternalType> _types =
            new Dictionary<string, InternalType>(StringComparer.Ordinal);

        /// <summary>
        /// generic type can be bounded with more types; this key is simple name
        /// </summary>
        private SortedList<string, HashSet<string>> _fullNames =
            new SortedList<string, HashSet<string>>(StringComparer.Ordinal);

        /// <summary>
        /// lazy class definitions here
        /// key : simple name without generic information
        /// </summary>
        private Dictionary<string, ITypeDefinition> _definitions =
            new Dictionary<string, ITypeDefinition>(StringComparer.Ordinal);

        /// <summary>
        /// key : simple name
        /// </summary>
        private Dictionary<string, TypeTicket> _tickets =
            new Dictionary<string, TypeTicket>(StringComparer.Ordinal);

        /// <summary>
        /// Components are keyed by the full name of the type they were built from.
        /// </summary>
        private Dictionary<string, Component> _components =
            new Dictionary<string, Component>();

        /// <summary>
        /// key: generic signature of name
        /// </summary>
        private Dictionary<string, List<Action>> _dependencies =
            new Dictionary<string, List<Action>>();

        public TypeSystemManager(IInternalAssembly assembly)
        {
            _assembly = assembly;
        }

        /// <summary>
        /// for autorepairing - raw name cannot exist when invoking; name = raw name or full name; after success is the dependency removed
        /// </summary>
        /// <param name="name"></param>
        /// <param name="handler"></param>
        public void AddDependency(string name, Action handler)
        {
            // Handlers are grouped by signature, so a dependency on one full name fires for any
            // removed name that shares its signature.
            var genericInfo = GenericInfo.Create(name);
            if(genericInfo == null)
            {
                throw new FormatException("name " + name + " is not in generic format");
            }
            if(!_dependencies.ContainsKey(genericInfo.Signature))
            {
                _dependencies[genericInfo.Signature] = new List<Action>();
            }
            _dependencies[genericInfo.Signature].Add(handler);
        }

        internal void AddType(InternalType type)
        {
            if(type == null)
            {
                throw new NullReferenceException("type cannot be null");
            }
            // Registration throws if the full name or the alias is already taken, so each type is
            // added once.
            addType(type.FullName, type);
            if(type.Alias != null)
            {
                addType(type.Alias, type);
            }
            if(type.ComponentInfo != null)
            {
                var component = new Component(_assembly, type.FullName);                
                component.SetInfo(type.ComponentInfo);
                // Components are keyed by full name, so removeAll removes them with each full name
                // of the signature.
                _components.Add(type.FullName, component);
            }
        }        

        private void addType(string fullName, InternalType type)
        {
            if(_types.ContainsKey(fullName))
            {
                throw new NotSupportedException(fullName + " cannot be added, because type with same name is already present in type system");
            }
            Log.Message("Type {0} was added", fullName);
            _types.Add(fullName, type);
            // Names are grouped under their signature so that removeAll and RemoveHierarchy can
            // find every built variant of one definition.
            var genericInfo = GenericInfo.Create(fullName);
            if(!_fullNames.ContainsKey(genericInfo.Signature))
            {
                _fullNames[genericInfo.Signature] = new HashSet<string>();
            }
            _fullNames[genericInfo.Signature].Add(fullName);
        }

        internal void RemoveRawName(string rawName)
        {
            // Unlike removeAll, an unknown or malformed name throws here instead of being ignored.
            var genericInfo = GenericInfo.Create(rawName);
            if(genericInfo == null)
            {
                throw new FormatException("rawName " + rawName + " has wrong format");
            }
            if(!_fullNames.ContainsKey(genericInfo.Signature))
            {
                throw new KeyNotFoundException("entries for " + rawName + " was not found");
            }            
            removeAll(genericInfo.Signature);
        }

        private void removeAll(string signature)
        {
            if(!_fullNames.ContainsKey(signature))
            {
                return;
            }
            Log.Message("Removing all according to {0}", signature);
            // removeFullName only touches _types and _components, so the set is not changed while
            // it is being enumerated.
            foreach(var fullName in _fullNames[signature])
            {                                
                removeFullName(fullName);                
            }            
            // The signature's entry is removed after the loop, so in RemoveHierarchy's loop the
            // next key moves into the same index.
            _fullNames.Remove(signature);
            if(_tickets.ContainsKey(signature))
            {
                _tickets.Remove(signature);
            }
            if(_definitions.ContainsKey(signature))
            {
                _definitions.Remove(signature);
            }
            if(_components.ContainsKey(signature))
            {
                _components.Remove(signature);
            }
        }

        private void removeFullName(string fullName)
        {
            _types.Remove(fullName);                        
            _components.Remove(fullName);
            // Each removed full name fires the dependency handlers registered for its signature.
            fireDependency(fullName);
        }

        internal void AddDefinition(ITypeDefinition definition)
        {
            if(definition == null)
            {
                throw new ArgumentNullException("definition cannot be null");
            }
            // The raw name and the alias are stored as separate entries pointing to the same
            // definition, which translateAlias uses to map an alias back.
            addDefinition(definition.RawName, definition);
            if(definition.Alias != null)
            {
                addDefinition(definition.Alias, definition);
            }
        }

        private void addDefinition(string rawName, ITypeDefinition definition)
        {
            var signature = GenericInfo.GetSignature(rawName);            
            // Any types already built under this signature are dropped first, so the next lookup
            // rebuilds them from the new definition.
            removeAll(signature);
            // Add throws on a signature that is still defined, so a definition must be removed
            // before it can be replaced.
            _definitions.Add(signature, definition);
        }

        internal InternalType FindTypeInternal(string fullName)
        {
            // Unknown full names are built on demand; null means no definition, ticket or usable
            // generic info exists for them.
            if(!_types.ContainsKey(fullName))
            {
                return createIfLazy(fullName);
            }
            return _types[fullName];            
        }

        private bool containsDefinition(string fullname)
        {
            if(_types.ContainsKey(fullname))
            {
                return true;
            }
            // When no type is built yet, a name still counts as known if a ticket or definition
            // exists for its signature.
            var signature = GenericInfo.GetSignature(fullname);
            if(signature == null)
            {
                return false;
            }
            if(_tickets.ContainsKey(signature))
            {
                return true;
            }
            if(_definitions.ContainsKey(signature))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// replace alias with raw name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private string translateAlias(string name)
        {
            if(_definitions.ContainsKey(name))
            {
                var def = _definitions[name];
                // The key is an alias only when the stored definition names it as one; a raw name
                // key comes back unchanged.
                if(def.Alias == name)
                {
                    return def.RawName;
                }
            }
            return name;
        }

        private InternalType createIfLazy(string fullname)
        {
            if(!containsDefinition(fullname))
            {
                return null;
            }
            // An alias is replaced with the raw name before the generic info is built.
            fullname = translateAlias(fullname);
            // Create returns null when the name cannot be parsed, has no raw name, or has a
            // different number of type arguments than the raw name has parameters, for example two
            // arguments against a one-parameter raw name.
            var info = TypeSystemInfo.Create(this, fullname);
            if(info == null)
            {
                Log.Warning("Building Generic info from {0} hasn't suceeded", fullname);
                return null;
            }
            InternalType type = null;
            // A definition takes priority over a ticket with the same signature; once a ticket is
            // used its definition is stored, so later lookups take this branch.
            if(_definitions.ContainsKey(info.Signature))
            {
                type = createFromDefinition(_definitions[info.Signature], info);
            }
            else if(_tickets.ContainsKey(info.Signature))
            {
                type = createFromTicket(_tickets[info.Signature], info);
            }
            if(type == null)
            {
                return null;
            }
            // AddType caches the new type, so the next lookup of this full name finds it in
            // _types.
            AddType(type);
            return type;
        }

        private InternalType createFromDefinition(ITypeDefinition definition, TypeSystemInfo info)
        {
            var type = new InternalType(_assembly, definition, info);       
            // Routines are preloaded with no error reporter each time a type is built from the
            // definition.
            definition.PreloadRoutines(null, _assembly);     
            return type;
        }

        private InternalType createFromTicket(TypeTicket ticket, TypeSystemInfo info)
        {
            Log.Message(string.Format("Ticket: {0} will be used", ticket.RawName));
            var definition = ticket.UseTicket();
            // The ticket stays in _tickets; Add throws if a definition with this signature already
            // exists.
            _definitions.Add(info.Signature, definition);
            return createFromDefinition(definition, info);
        }

        internal void AddTicket(TypeTicket ticket)
        {
            if(ticket == null)
            {
                throw new NullReferenceException("ticket cannot be null");
            }
            var genericInfo = GenericInfo.Create(ticket.RawName);                        
            // Adding a ticket whose signature already has a ticket, or already has an entry in
            // _fullNames, throws from Add.
            _tickets.Add(genericInfo.Signature, ticket);
            signatureWasAdded(genericInfo.Signature);
        }

        private void signatureWasAdded(string signature)
        {
            Log.Message("RawName {0} was added", signature);
            _fullNames.Add(signature, new HashSet<string>());
            // Dependencies waiting on this signature run as soon as its ticket is registered.
            fireDependency(signature);                                
        }

        internal void RemoveHierarchy(string name)
        {
            var genericInfo = GenericInfo.Create(name);
            if(genericInfo == null)
            {
                throw new FormatException(name + " has wrong generic format");
            }
            string signature = genericInfo.Signature;
            // With ordinal keys, the SortedList places every signature that starts with this one
            // directly after it.
            int index = _fullNames.IndexOfKey(signature);
            if(index < 0)
            {
                throw new KeyNotFoundException(signature + " hasn't been found");
            }
            // i is never advanced because removeAll deletes the key at i, which moves the next key
            // into its place. For signature Ns.Outer, the keys Ns.Outer and Ns.Outer.Inner are
            // removed, and the loop stops at the first key that does not start with it.
            for(int i = index ; i < _fullNames.Count ; )
            {
                var key = _fullNames.Keys[i];
                if(key.IndexOf(signature) != 0)
                {
                    break;
                }
                removeAll(_fullNames.Keys[i]);
            }
        }

        internal string GetRawName(string signature)
        {            
            // Tickets are checked before definitions, so a used ticket still reports its own raw
            // name.
            if(_tickets.ContainsKey(signature))
            {
                return _tickets[signature].RawName;
            }
            if(_definitions.ContainsKey(signature))
            {
                return _definitions[signature].RawName;
            }
            return null;
        }

        private void fireDependency(string name)
        {
            var genericInfo = GenericInfo.Create(name);
            var signature = genericInfo.Signature;
            
            Log.Message(string.Format("Dependency {0} will be fired", signature));
            if(!_dependencies.ContainsKey(signature))
            {
                return;
            }            
            var handlers = _dependencies[signature];
            // Handlers are taken out before they run, so each registration fires once, and a
            // handler that registers again is kept for the next firing.
            _dependencies.Remove(signature);
            foreach(var handler in handlers)
            {
                handler.Invoke();
            }
        }

        internal IComponent[] GetComponents()
        {
            // Returns a new array of the current components.
            return _components.Values.ToArray();
        }
    }
}
