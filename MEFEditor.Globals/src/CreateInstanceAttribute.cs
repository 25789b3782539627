/*
 * Attribute that can be placed several times on one class, each time storing the parameter flag
 * values passed to it as its read-only Parameters list.
 */
using System;

namespace MEFEditor.Globals
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class CreateInstanceAttribute : Attribute
    {
        private parameter[] _parameters;
        public parameter[] Parameters {
            get { return _parameters; }
            private set { _parameters = value; }
        }

        /// <summary>
        /// Called with no arguments, params hands in an empty array.
        /// </summary>
        public CreateInstanceAttribute(params parameter[] parameters)
        {
            Parameters = parameters;
        }
    }
}
