using System.Runtime.InteropServices;

namespace EnvDTE
{
    /// <summary>
    /// Defines a call-back handler for a nondeleted text edit.
    /// </summary>
    [TypeIdentifier("80cc9f66-e7d8-4ddd-85b6-d9e6cd0e93e2", "EnvDTE._dispTextEditorEvents_LineChangedEventHandler")]
    public delegate void _dispTextEditorEvents_LineChangedEventHandler([In, MarshalAs(UnmanagedType.Interface)]EnvDTE.TextPoint StartPoint, [MarshalAs(UnmanagedType.Interface)]EnvDTE.TextPoint EndPoint, int Hint);

}
