/*
 * Maps types to drawing definitions registered by full name, searching the type and then its base
 * types up to, but not including, System.Object. Misses are remembered in a set of names so that
 * later lookups of those names return at once without walking the hierarchy.
 */
using System.Collections.Generic;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals.Drawing {
    public static class DrawingDefinitionsProvider {
        public static IDrawingDefinition GetNoObjectDefinition(IType type) {
            if(_noDefinition.Contains(type.FullName))
                return null;

            IDrawingDefinition definition = null;
            var visited = new List<string>();
            // For C deriving from B deriving from A with only A registered, C and B are visited
            // and A's definition is returned; with none registered, C, B and A are all recorded as
            // misses.
            while(type != null && type.FullName != "System.Object") {
                if(_definitions.ContainsKey(type.FullName)) {
                    definition = _definitions[type.FullName];
                    break;
                }

                visited.Add(type.FullName);
                type = type.BaseType;
            }

            if(null == definition)
                _noDefinition.UnionWith(visited);
            
            return definition;
        }

        public static IDrawingDefinition GetDefinition(IType type) {
            // Both misses fall back to the System.Object entry, which must be registered or the
            // dictionary indexer throws KeyNotFoundException.
            if(_noDefinition.Contains(type.FullName))
                return _definitions["System.Object"];

            var definition = GetNoObjectDefinition(type);
            
            if(null == definition)
                return _definitions["System.Object"];

            return definition;
        }

        internal static void AddDefinition(IDrawingDefinition definition) {
            // Dictionary.Add throws ArgumentException when a definition for the same full name is
            // already registered.
            _definitions.Add(definition.FullName, definition);
            Log.Message("drawing definition {0} was registered for type {1}", definition.ToString(), definition.FullName);
        }

        private static Dictionary<string, IDrawingDefinition> _definitions = new Dictionary<string, IDrawingDefinition>();

        private static HashSet<string> _noDefinition = new HashSet<string>(System.StringComparer.Ordinal);
    }
}
