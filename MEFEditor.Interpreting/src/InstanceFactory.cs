/*
 * Turns literal text into interpreter values and maps CLR types to their definitions. Definitions
 * are registered once in the static constructor, both by type and by every name given in
 * DefinitionNameAttribute on the definition class. GetValue parses a node's text and hands the
 * result to CreateValue, which looks the definition up by type; GetExternalDefinition looks it up
 * by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEFEditor.Globals;

namespace MEFEditor.Interpreting
{
    static class InstanceFactory
    {
        private static Dictionary<Type, IDefinition> _types = new Dictionary<Type, IDefinition>();
        private static Dictionary<String, IDefinition> _typeNames = new Dictionary<string, IDefinition>();

        static InstanceFactory()
        {
            // Only string, int and DirectoryCatalog are registered, so CreateValue of any other
            // type returns null. An int shares the string's definition: neither has members here.
            RegisterDef(typeof(string), new StringDef());
            RegisterDef(typeof(int), new StringDef());
            RegisterDef(typeof(System.ComponentModel.Composition.Hosting.DirectoryCatalog), new DirectoryCatalogDef());
        }

        /// <summary>
        /// Checks run in order: null or empty text gives a Null instance, then quoted and verbatim
        /// strings, then integers; for example 42 gives an int instance and @"ab" gives the string
        /// ab. Anything else, such as an identifier, returns null, which Interpreter.resolveValue
        /// takes as the cue to resolve a name.
        /// </summary>
        public static IInstance GetValue(INodeAST node)
        {
            if (node == null)
                return null;
           string text = node.Value;
            if (text == null)
                return null;
            if (text == "null" || text == "")
                return new Null();
            // Length 2 or more means both quotes are there, so "\"\"" gives the empty string;
            // for "\"ab\"" the substring is "ab".
            if (text.Length >= 2 && text[0]=='"' && text[text.Length-1] == '"')
                return CreateValue<string>(text.Substring(1, text.Length - 2));
            if (text.Length >= 3 && text[0] == '@' && text[1] == '"' && text[text.Length - 1] == '\"')
                return CreateValue<string>(text.Substring(2, text.Length - 3));
            int iValue;
            if( Int32.TryParse(text,out iValue) )
                return CreateValue<int>(iValue);
            
            return null;
        }

        /// <summary>
        /// The lookup uses the static type T, not the runtime type of value, so
        /// CreateValue&lt;object&gt;("a") returns null.
        /// </summary>
        public static IInstance CreateValue<T>(T value)
        {
            if (!_types.ContainsKey(typeof(T)))
                return null;
            return new Instance(_types[typeof(T)], value);
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the same type or name is registered twice.
        /// </summary>
        private static void RegisterDef(Type type, IDefinition definition)
        {
            _types.Add(type, definition);
            Type definitionType = definition.GetType();
            object[] attributes = definitionType.GetCustomAttributes(typeof(DefinitionNameAttribute), false);
            var names = from atr in attributes.Cast<DefinitionNameAttribute>()
                        select atr.Name;
            foreach (string name in names)
                _typeNames.Add(name, definition);
        }

        public static IDefinition GetExternalDefinition(string value)
        {
            if (_typeNames.ContainsKey(value))
                return _typeNames[value];
            return null;
        }
    }
}
