/*
 * Declares two EnvDTE automation interfaces locally as COM import types. The Guid and
 * TypeIdentifier attributes let them stand in for the automation model's own types through type
 * equivalence, so a text selection's active point can reach the code element around it.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace EnvDTE
{

    [Guid("42320454-626C-4DD0-9ECB-357C4F1966D8")]
    [ComImport]
    [TypeIdentifier]
    public interface VirtualPoint : TextPoint
    {
        [IndexerName("CodeElement")]
        CodeElement this[[In] vsCMElement Scope]
        {
            [DispId(51)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [Guid("1FA0E135-399A-4D2C-A4FE-D21E2480F921")]
    [DefaultMember("Text")]
    [TypeIdentifier]
    [ComImport]
    public interface TextSelection
    {
        VirtualPoint ActivePoint
        {
            [DispId(4)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
