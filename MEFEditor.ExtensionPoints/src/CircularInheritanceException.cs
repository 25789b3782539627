/*
 * Exception whose message reports a circular dependency on ancestorType, found while building
 * createdType; index {1} puts the ancestor first.
 */
using System;

namespace MEFEditor.ExtensionPoints
{
    public class CircularInheritanceException : Exception
    {
        public CircularInheritanceException(string createdType, string ancestorType)
            : base(string.Format("Circular dependency on {1} was detected, when building type {0}",
                createdType, ancestorType))
        {
        }
    }
}
