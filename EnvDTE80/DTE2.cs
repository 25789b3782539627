using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace EnvDTE80
{
    /// <summary>
    /// VS 8.0 object model definition
    /// </summary>
    [Guid("2EE1E9FA-0AFE-4348-A89F-ED9CB45C99CF")]
    [TypeIdentifier]
    [DefaultMember("Name")]
    [ComImport]
    public interface DTE2 : EnvDTE._DTE
    {
        #region Methods and propertie
        
        /// <summary>
        /// Gets the IDE's automation Events supportability.
        /// </summary>
        /// <returns>An EnvDTE.Events object that gives access to the IDE's automation events.</returns>
        EnvDTE.Events Events
        {
            // The dispatch ids must match the IDE's automation interface, because calls are bound
            // by these numbers and not by member name.
            [DispId(111)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        /// <summary>
        /// Represents the active document in the development environment.
        /// </summary>
        /// <returns>A Document object that represents the active document in the development environment.</returns>
        EnvDTE.Document  ActiveDocument
        {
            // The active document may be none when no editor window is open, so callers have to
            // expect a null result.
            [DispId(221)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
        
        #endregion
    }
}
