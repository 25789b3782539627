using System;
using System.Collections.Generic;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals
{
    /// <summary>
    /// Pairs a bound full name with the raw name of its definition, mapping each generic parameter
    /// to the argument passed in its place.
    /// </summary>
    class TypeSystemInfo
    {
        public string FullName { get; private set; }

        public string Signature { get; private set; }

        /// <summary>
        /// key - generic parameter (T); value - passed type (System.Type, Namespace.TestType)
        /// </summary>
        private Dictionary<string, string> _generics = new Dictionary<string, string>();

        /// <summary>
        /// if no such tickets, definitions or types is present at manager, then null is returned
        /// </summary>
        /// <returns>null - when some information was absent</returns>
        public static TypeSystemInfo Create(TypeSystemManager manager, string fullName)
        {
            var fullInfo = GenericInfo.Create(fullName);
            if(fullInfo == null)
            {
                return null;
            }
            string rawName = manager.GetRawName(fullInfo.Signature);
            if(rawName == null)
            {
                return null;
            }
            var rawInfo = GenericInfo.Create(rawName);
            // The raw and full names must have the same number of generic arguments, otherwise
            // null is returned.
            if(rawInfo == null || rawInfo.Arguments.Length != fullInfo.Arguments.Length)
            {
                return null;
            }
            return new TypeSystemInfo(fullName, fullInfo, rawInfo);
        }

        private TypeSystemInfo(string fullName, GenericInfo genericArgs, GenericInfo genericParams)
        {
            FullName = fullName;
            Signature = genericArgs.Signature;
            var arguments = genericArgs.Arguments;
            var parameters = genericParams.Arguments;
            // Parameters and arguments are paired by position; for example, a raw name with
            // parameter T bound to System.String gives T mapped to System.String.
            for(int i = 0 ; i < arguments.Length ; ++i)
            {
                _generics.Add(parameters[i], arguments[i]);
            }
        }

    }
}
