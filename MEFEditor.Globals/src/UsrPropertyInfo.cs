/*
 * Pairs a property name with its getter and setter methods. A name is required, and at least one
 * of the two accessors must be given; otherwise construction throws a NullReferenceException.
 */
using System;

namespace MEFEditor.Globals
{
    internal class UsrPropertyInfo
    {
        public UsrPropertyInfo(string name,MEFEditor.ExtensionPoints.IMethod getter,MEFEditor.ExtensionPoints.IMethod setter)
        {
            if (name == null)
            {
                throw new NullReferenceException("name cannot be null");
            }
            if (getter == null && setter == null)
            {
                throw new NullReferenceException("Possible mistaken declaration, because of null setter and getter");
            }
            Name = name;
            Getter = getter;
            Setter = setter;
        }
        public string Name
        {
            get;
            private set;
        }
        /// <summary>
        /// Setter is null if property is readonly
        /// </summary>
        public MEFEditor.ExtensionPoints.IMethod Setter
        {
            get;
            private set;
        }

        /// <summary>
        /// May be null when only a setter is given.
        /// </summary>
        public MEFEditor.ExtensionPoints.IMethod Getter
        {
            get;
            private set;
        }
    }
}
