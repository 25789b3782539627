/*
 * Access to WPF controls (a combo box, a workspace grid and a drag control template) plus log
 * writing.
 */
using System.Windows.Controls;

namespace MEFEditor.ExtensionPoints
{
    public interface IUserInterface
    {
        ComboBox CompositioPointSelector { get; }

        Grid WorkspacePlace { get; }

        ControlTemplate Dragable { get; }

        void WriteLog(ILogEntry entry);
    }
}
