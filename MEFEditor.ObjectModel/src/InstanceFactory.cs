/*
 * Turns literal text from syntax tree nodes into instances of a fixed set of definitions. The
 * static constructor registers each definition twice: under the .NET type of its raw value, and
 * under every name in its DefinitionName attributes. It also passes each CreateInstance
 * attribute's parameters to CreationEdits under one chosen name. GetValue recognises null, quoted
 * string, verbatim string and integer literals, and CreateValue then picks the definition by its
 * generic type argument.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using MEFEditor.Globals;

namespace MEFEditor.ObjectModel
{
    /// <summary>
    /// třída sloužící slook vytvoření hodnnot existujících na začátku programu (string, int, cokoliv co existuje již v ast)
    /// </summary>
    public static class InstanceFactory
    {
        /// <summary>
        /// Definitions keyed by the .NET type of the raw value; CreateValue and GetTypeOf read from
        /// here.
        /// </summary>
        private static Dictionary<Type, IDefinition> _types = new Dictionary<Type, IDefinition>();
        /// <summary>
        /// Definitions keyed by each DefinitionName attribute name, read by GetExternalDefinition.
        /// </summary>
        private static Dictionary<string, IDefinition> _typeNames = new Dictionary<string, IDefinition>();

        static InstanceFactory()
        {
            //třídy, se kterými může instance factory pracovat
            _registerDef(typeof(string), new StringDef());
            _registerDef(typeof(int), new IntDef());
            _registerDef(typeof(Type), new TypeDef());
            _registerDef(typeof(DirectoryCatalog), new DirectoryCatalogDef());
            _registerDef(typeof(AggregateCatalog), new AggregateCatalogDef());
            _registerDef(typeof(CompositionContainer), new CompositionContainerDef());
            _registerDef(typeof(CompositionBatch), new CompositionBatchDef());
            _registerDef(typeof(TypeCatalog), new TypeCatalogDef());
        }

        private static void _registerDef(Type dataType, IDefinition definition)
        {
            // Dictionary.Add throws if the same data type is registered a second time.
            _types.Add(dataType, definition);
            Type type = definition.GetType();

            object[] atrs = type.GetCustomAttributes(typeof(DefinitionNameAttribute), false);

            string name = "";
            bool isAlias = false;

            foreach (DefinitionNameAttribute attr in atrs)
            {
                string dname = attr.Name;
                
                // The chosen name is the longest attribute name until an alias appears. After
                // that, only a later alias replaces it. For example, the names "List" and
                // "Generic.List" with no alias give "Generic.List".
                if (!isAlias && dname.Length > name.Length) name = dname;
                if (attr.IsAlias) { name = dname; isAlias = true; }

                // Every name is registered, aliases included, and Add throws on a name that
                // another definition already holds.
                _typeNames.Add(dname, definition);
            }

            atrs = type.GetCustomAttributes(typeof(CreateInstanceAttribute), false);
            foreach (CreateInstanceAttribute attr in atrs)
                CreationEdits.Register(name, attr.Parameters);

        }

        /// <summary> Vrací hidnotu z jakéhokoliv ast nodu </summary>
        public static IInstance GetValue(INodeAST node)
        {
            if (node == null)
                return null;

            string val = node.Value;

            if (val == null)
                return null;

            // Both the literal null and an empty value give a Null instance, not a null reference.
            if (val == "null" || val == "")
                return new Null();
            else if (val.Length >= 2 && val[0] == '"' && val[val.Length - 1] == '"')
            {
                // Strips both quotes, then Regex.Unescape turns escape sequences such as \t into
                // their characters.
                val = val.Substring(1, val.Length - 2);
                val = System.Text.RegularExpressions.Regex.Unescape(val);

                return CreateValue(val);
            }
            else if (val.Length >= 3 && val[0] == '@' && val[1] == '"' && val[val.Length - 1] == '"')
            {
                // For verbatim strings, drops the @ and both quotes, then collapses each doubled
                // quote into one, so @"a""b" gives a"b.
                val = val.Substring(2, val.Length - 3);
                val = val.Replace("\"\"", "\"");

                return CreateValue(val);
            }
            else
            {
                int intval;
                // Anything else that parses as an int becomes an int instance. Other text, such as
                // 1.5 or an identifier, falls through to null.
                if (int.TryParse(val, out intval))
                    return CreateValue(intval);
            }

            return null;
        }

        public static IInstance CreateValue<T>(T value)
        {
            // The lookup uses the static type argument, not the runtime type of value, so a string
            // passed as object yields null.
            if (!_types.ContainsKey(typeof(T)))
                return null;

            return new Instance(_types[typeof(T)], value);
        }

        public static IDefinition GetExternalDefinition(string value)
        {
            if (_typeNames.ContainsKey(value))
                return _typeNames[value];

            return null;
        }

        public static IInstance GetTypeOf(IInstance instance)
        {
            return GetTypeOf(instance.Definition);
        }

        public static IInstance GetTypeOf(IDefinition definition)
        {
            // A Type instance holds the definition itself as its raw data, not a System.Type.
            return new Instance(_types[typeof(Type)], definition);
        }
    }
}
