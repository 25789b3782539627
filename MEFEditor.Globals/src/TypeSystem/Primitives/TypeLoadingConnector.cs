/*
 * Gives a type definition, while its type loads, logging tagged with the type's full name, an
 * instance creator, environment info and a way to add static editations. Every member works over
 * the one InternalType passed to the constructor, and the instance creator is built on first read
 * and then kept.
 */
using System.Collections.Generic;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ObjectModel.Executing;
using MEFEditor.Globals.TypeSystem.Internals;

namespace MEFEditor.Globals.TypeSystem.Primitives
{
    /// <summary>
    /// Services handed to a type definition while its type is loaded.
    /// </summary>
    internal class TypeLoadingConnector : ITypeLoadingConnector
    {
        InternalType _type;
        IInstanceCreator _instanceCreator;

        public TypeLoadingConnector(InternalType type)
        {
            _type = type;
            EnvironmentInfo = new EnvironmentInfo();
        }

        public void Log(LogLevels level, string message, string description = null)
        {
            // A given description is appended to the message after a space, so message "Loaded"
            // with description "3 routines" logs the full name, a colon, then "Loaded 3 routines".
            Globals.Log.Write(level, "{0}: {1}", _type.FullName, description == null ? message : message + " " + description);
        }

        /// <summary>
        /// Creator outside of any execution, made on first use.
        /// </summary>
        public IInstanceCreator InstanceCreator
        {
            get
            {
                if (_instanceCreator == null)
                    _instanceCreator = new CrossCallData().InstanceCreator;
                return _instanceCreator;
            }
        }

        public IEnvironmentInfo EnvironmentInfo { get; private set; }

        public IType LoadedType { get { return _type; } }

        public void AddStaticEditation(string entryDescription, ArgsCreator argsCreator)
        {
            _type.StaticEditations.Add(new KeyValuePair<string, ArgsCreator>(entryDescription, argsCreator));
            Editations.StaticEditations.Register(_type);
        }
    }
}
