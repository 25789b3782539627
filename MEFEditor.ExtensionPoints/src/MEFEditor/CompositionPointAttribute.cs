/*
 * Marks a constructor or method as a composition point, at most once; arguments are discarded.
 */
using System;

namespace MEFEditor
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false)]
    public class CompositionPointAttribute : Attribute
    {
        public CompositionPointAttribute(params object[] args)
        {
        }
    }
}
