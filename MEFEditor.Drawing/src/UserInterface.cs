/*
 * Exposes the tool window's selector combo box and workspace grid, given at construction, supplies
 * the drag template kept by Drawings, and forwards each log entry to Log.
 */
using System.Windows.Controls;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals;

namespace MEFEditor.Drawing {
    /// <summary>
    /// Controls of the tool window that the workspace draws into.
    /// </summary>
    internal class UserInterface : IUserInterface {
        public UserInterface(ComboBox compositionPointSelector, Grid workspacePlace) {
            CompositioPointSelector = compositionPointSelector;
            WorkspacePlace = workspacePlace;
        }

        public ComboBox CompositioPointSelector { get; private set; }

        public Grid WorkspacePlace { get; private set; }

        /// <summary>
        /// Read from Drawings on every access, so it returns whatever template Drawings holds at
        /// that moment.
        /// </summary>
        public ControlTemplate Dragable {
            get { return Drawings.DragableTemplate; }
        }

        public void WriteLog(ILogEntry entry) {
            Log.Write(entry.Level, "{0} {1}", entry.Message, entry.Description);
        }
    }
}
