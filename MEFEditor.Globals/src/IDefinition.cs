/*
 * Contract for a type definition named by Type that builds instances from arguments or implicitly,
 * and calls methods, properties and binary or unary operators on a given instance.
 */
using System;

namespace MEFEditor.Globals
{
    public interface IDefinition : IEvaluable
    {
        string Type { get; }
        IInstance Construct(IArguments args);
        IInstance ImplicitConstruct();
        IInstance CallMethod(IInstance thisObj, string methodName, IArguments args);
        IReference CallProperty(IInstance thisObj, string propertyName);
        IInstance CallBinOperator(IInstance op1, string OperatorName, IInstance op2);
        IInstance CallUnOperator(IInstance op1, string OperatorName, bool prefix = true);
        IDefinition GetDefinition(string childName);
    }
}
