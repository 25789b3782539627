/*
 * Attribute that can be placed several times on one class, each use giving a definition name and
 * marking whether that name is an alias.
 */
using System;

namespace MEFEditor.Globals
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DefinitionNameAttribute : Attribute
    {
        public string Name { get; private set; }
        public bool IsAlias { get; private set; }

        public DefinitionNameAttribute(string name, bool isAlias = false)
        {
            Name = name;
            IsAlias = isAlias;
        }
    }
}
