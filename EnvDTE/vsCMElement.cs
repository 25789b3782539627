using System;
using System.Runtime.InteropServices;

namespace EnvDTE
{
    /// <summary>
    /// Kinds of elements in the code model.
    /// </summary>
    [TypeIdentifier("80cc9f66-e7d8-4ddd-85b6-d9e6cd0e93e2", "EnvDTE.vsCMElement")]
    public enum vsCMElement
    {
        /// <summary>An unknown, miscellaneous, or custom element type.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementOther = 0,
        /// <summary>A type definition of a class.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementClass = 1,
        /// <summary>A callable function or procedure.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementFunction = 2,
        /// <summary>A declared variable.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementVariable = 3,    
        /// <summary>A class property.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementProperty = 4,
        /// <summary>A bounded scope within a project.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementNamespace = 5,
        /// <summary>A formal argument to a function.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementParameter = 6,
        /// <summary>A property attribute.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementAttribute = 7,
        /// <summary>A definition of an interface.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementInterface = 8,
        /// <summary>A delegate.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementDelegate = 9,
        /// <summary>An enumerator type.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementEnum = 10,
        /// <summary>A C or similar structure.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementStruct = 11,
        /// <summary>A C++ or similar union.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementUnion = 12,
        /// <summary>A local declaration.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementLocalDeclStmt = 13,
        /// <summary>A statement invoking a function.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementFunctionInvokeStmt = 14,
        /// <summary>A statement setting a property variable.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementPropertySetStmt = 15,
        /// <summary>A statement assigning a value.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementAssignmentStmt = 16,
        /// <summary>A statement inheriting a class.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementInheritsStmt = 17,
        /// <summary>A statement implementing a class.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementImplementsStmt = 18,
        /// <summary>An option statement.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementOptionStmt = 19,
        /// <summary>A statement specifying a attribute.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementVBAttributeStmt = 20,
        /// <summary>An attribute group.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementVBAttributeGroup = 21,
        /// <summary>An events declaration.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementEventsDeclaration = 22,
        /// <summary>A structured variable with multiple member variables.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementUDTDecl = 23,
        /// <summary>An external file (DLL).</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementDeclareDecl = 24,
        /// <summary>A directive definition.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementDefineStmt = 25,
        /// <summary>Type definition information.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementTypeDef = 26,
        /// <summary>An include directive.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementIncludeStmt = 27,
        /// <summary>A use directive.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementUsingStmt = 28,
        /// <summary>A macro.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementMacro = 29,
        /// <summary>A map definition.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementMap = 30,
        /// <summary>An Interface Definition Language (IDL) import definition.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementIDLImport = 31,
        /// <summary>An Interface Definition Language (IDL) import from the ActiveX type library </summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementIDLImportLib = 32,
        /// <summary>An Interface Definition Language (IDL) coclass.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementIDLCoClass = 33,
        /// <summary>An Interface Definition Language (IDL) library.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementIDLLibrary = 34,
        /// <summary>A Microsoft Visual Basic .NET statement importing a namespace.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementImportStmt = 35,
        /// <summary>An element within a map definition.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementMapEntry = 36,
        /// <summary>An element derived from a base class.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementVCBase = 37,
        /// <summary>
        /// An event.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementEvent = 38,
        /// <summary>A module.</summary>
        /// <filterpriority>2</filterpriority>
        vsCMElementModule = 39
    }
}
