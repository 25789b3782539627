/*
 * Holds the result of an inheritance check, either as an error message or as the array of methods
 * that were not assigned. Each constructor sets only one of these, so the other stays null.
 */
using System;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals
{
    internal class InheritanceInfo
    {
        public InheritanceInfo(string errorMessage)
        {
            Error = errorMessage;
        }
        public InheritanceInfo(IMethodDefinition[] notAssignedMethods)
        {
            NotAssignedMethods = notAssignedMethods;
        }

        string _Error;
        public string Error
        {
            get { return _Error; }
            private set { _Error = value; }
        }

        IMethodDefinition[] _NotAssignedMethods;
        public IMethodDefinition[] NotAssignedMethods
        {
            get { return _NotAssignedMethods; }
            private set { _NotAssignedMethods = value; }
        }
    }
}
