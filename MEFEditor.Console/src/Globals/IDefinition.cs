/*
 * Contract for a type definition that constructs instances, dispatches named method and operator
 * calls, and links into a tree through named children and a parent.
 */
using System;
using System.Collections.Generic;

namespace MEFEditor.Globals
{
    public interface IDefinition
    {
        Type Type {
            get;
        }

        IInstance Construct(List<IInstance> args);

        IInstance CallMethod(IInstance thisObj, String methodName, List<IInstance> args);

        IInstance CallBinOperator(IInstance op1, String OperatorName, IInstance op2);

        IInstance CallUnOperator(IInstance op1, String OperatorName, Boolean prefix = true);

        IDefinition GetSubDefinition(String childName);

        IDefinition Parent
        {
            get;
        }
    }
}
