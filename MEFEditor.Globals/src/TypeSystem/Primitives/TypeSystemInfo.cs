/*
 * Describes a concrete, possibly generic, type. Create parses the full name with GenericInfo, asks
 * the assembly for the raw name of its signature, and parses that raw name to get the declared
 * generic parameter names. The parameters are paired with the arguments by position, which lets
 * TranslateTypeName replace a parameter name with its argument. Create returns null if any step
 * fails or if the two counts differ.
 */
using System.Collections.Generic;
using MEFEditor.Globals.TypeSystem.Internals;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals.TypeSystem.Primitives
{
    internal class TypeSystemInfo
    {
        string _FullName;
        public string FullName
        {
            get { return _FullName; }
            private set { _FullName = value; }
        }

        /// <summary>
        /// Maps each generic parameter name to the argument that takes its place.
        /// </summary>
        Dictionary<string, string> _generics = new Dictionary<string, string>();

        string _Signature;
        public string Signature
        {
            get { return _Signature; }
            private set { _Signature = value; }
        }

        public static TypeSystemInfo Create(IInternalAssembly assembly, string fullName)
        {
            var args = GenericInfo.Create(fullName);
            if (args == null)
                return null;
            var rname = assembly.GetRawname(args.Signature);
            if (rname == null)
                return null;
            var generic = GenericInfo.Create(rname);
            // The counts must match because the constructor indexes the parameters using the
            // arguments' length.
            if (generic == null || generic.Arguments.Length != args.Arguments.Length)
                return null;
            return new TypeSystemInfo(fullName, args, generic);
        }

        private TypeSystemInfo(string fullName, GenericInfo genericArgs, GenericInfo genericParams)
        {
            FullName = fullName;
            Signature = genericArgs.Signature;
            Arguments = genericArgs.Arguments;

            var args = genericArgs.Arguments;
            var generics = genericParams.Arguments;

            for (int i = 0; i < args.Length; i++)
                _generics.Add(generics[i], args[i]);
        }
        /// <summary>
        /// Generic arguments in order
        /// </summary>
        public string[] Arguments { get; private set; }

        internal string TranslateTypeName(string typeName)
        {
            string arg;
            // For example, with "T" paired to "System.Int32", "T" translates to "System.Int32" and
            // any other name is returned as it is.
            if (_generics.TryGetValue(typeName, out arg))
                return arg;
            return typeName;
        }
    }
}
