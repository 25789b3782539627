using System;
using System.Runtime.InteropServices;
using System.Reflection;

namespace EnvDTE
{
    /// <summary>Represents an open (possibly empty) window in the Visual Studio development environment.</summary>    
    /// <filterpriority>2</filterpriority>    
    [DefaultMember("Name"), Guid("63EB5C39-CA8F-498E-9A66-6DD4A27AC95B")]
    [ComImport]
    [TypeIdentifier]
    public interface Document
    {
        #region Properties

        /// <summary>
        /// A vsSelectionType constant that represents a Windows object associated with the object module.
        /// </summary>
        /// <returns>The constant that represents the Windows object that is associated with the module object.</returns>
        object Selection
        {
            // Returned as IDispatch and typed object, so callers must cast it to the selection
            // type they expect.
            [DispId(0x83)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            get;
        }
        #endregion
    }
}
