using System;
using System.Runtime.InteropServices;

using Microsoft.VisualStudio.Shell;

namespace MEFEditor
{
    /// <summary>
    /// This class implements the tool window exposed by this package and hosts a user control.
    ///
    /// In Visual Studio tool windows are composed of a frame (implemented by the shell) and a pane, 
    /// usually implemented by the package implementer.
    ///
    /// This class derives from the ToolWindowPane class provided from the MPF in order to use its 
    /// implementation of the IVsWindowPane interface.
    /// </summary>
    [Guid("0ae69775-a84e-4849-a199-f7ae90a3747c")]
    public class MyToolWindow : ToolWindowPane
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MyToolWindow"/> class.
        /// </summary>
        public MyToolWindow() : base(null)
        {
            // Caption is the title the shell shows on the window frame's tab.
            this.Caption = Resources.ToolWindowTitle;

            // This is the user control hosted by the tool window; Note that, even if this class implements IDispose, 
            // we are not calling Dispose on this object. This is because ToolWindowPane calls Dispose on 
            // the object returned by the Content property.
            this.Content = new MyControl();
            base.BitmapResourceID = 301;
            // BitmapIndex picks an image, counted from zero, within the strip named by
            // BitmapResourceID, so 1 selects the second image as the window icon.
            base.BitmapIndex = 1;
        }
    }
}
