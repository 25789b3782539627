/*
 * Exception carrying a description of a type that couldn't be resolved.
 */
using System;

namespace MEFEditor.ExtensionPoints
{
    public class UnresolvedTypeException : Exception
    {
        public UnresolvedTypeException(string description)
            : base(description)
        {
        }
    }
}
