/*
 * Describes how to invoke user-written code: the language name, the code element whose body holds
 * the instructions, and one ElementBody dependency on that element. The dependency's description
 * includes the element's FullName. IsDirty always returns false.
 */
using System;
using MEFEditor.ExtensionPoints;
using EnvDTE;
using MEFEditor.Globals.DependencyHandling;

namespace MEFEditor.Globals
{
    internal class UsrInvokeInfo : IInvokeInfo
    {
        string _Language;
        public string Language
        {
            get { return _Language; }
            private set { _Language = value; }
        }

        object _Instructions;
        public object Instructions
        {
            get { return _Instructions; }
            private set { _Instructions = value; }
        }

        IDependency[] _Dependencies;
        public IDependency[] Dependencies
        {
            get { return _Dependencies; }
            private set { _Dependencies = value; }
        }

        public UsrInvokeInfo(string language, CodeElement instructions)
        {
            // Null arguments raise NullReferenceException here, not ArgumentNullException.
            if (language == null)
                throw new NullReferenceException("language cannot be null");
            if (instructions == null)
                throw new NullReferenceException("instructions cannot be null");
            Language = language;
            Instructions = instructions;
            // FullName is read at construction, so the element must be reachable through the code
            // model at that point.
            IDependency dependency = DependencyManager.CreateDependency("UsrInvokeInfo invalidator: " + instructions.FullName,
                                                                         DependencyType.ElementBody, instructions);
            Dependencies = new IDependency[] { dependency };
        }

        public bool IsDirty
        {
            get { return false; }
        }
    }
}
