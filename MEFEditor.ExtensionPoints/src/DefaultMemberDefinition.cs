/*
 * Holds a field or property's name, type name and static flag, all fixed by the constructor; it
 * never carries MEF exports or imports.
 */
using System;

namespace MEFEditor.ExtensionPoints
{
    /// <summary>
    /// Plain field or property description. IsShared marks a static member.
    /// </summary>
    public class DefaultMemberDefinition : IMemberDefinition
    {
        public bool IsShared { get; private set; }
        public string Name { get; private set; }
        public string Type { get; private set; }
        /// <summary>
        /// Exports and Imports return null, not empty arrays.
        /// </summary>
        public IExpDefinition[] Exports { get { return null; } }
        public IImpDefinition[] Imports { get { return null; } }

        public DefaultMemberDefinition(string name, string type, bool isShared)
        {
            IsShared = isShared;
            Name = name;
            Type = type;
        }
    }
}
