/*
 * Marker attribute with no data, allowed at most once per method.
 */
using System;

namespace MEFEditor.Globals
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class ExplorePointAttribute : Attribute
    {
        public ExplorePointAttribute()
        {}
    }
}
