using System.ComponentModel.Composition.Hosting;
using System.Windows.Controls;
using MEFEditor.Drawing.Definitions;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Drawing {
    /// <summary>
    /// Starts the workspace in the controls of the tool window.
    /// </summary>
    public static class Services {
        /// <summary>
        /// Why the editor stopped working, or null.
        /// </summary>
        public static ILogEntry TerminationError {
            get { return Globals.Services.TerminationError; }
        }

        /// <summary>
        /// Draws the composition point chosen in compositionPoints into workspace, scaled by zoom. Called
        /// once, before Globals.Services.Start, which registers the drawing definitions handed over here.
        /// </summary>
        public static void Start(UserControl control, Grid workspace, ComboBox compositionPoints, Slider zoom) {
            Drawings.SetControl(control);
            Drawings.UserInterface = new UserInterface(compositionPoints, workspace);
            IDERoutines.Initialize();

            // The lowest value is the natural size, which the workspace reset goes back to.
            zoom.Minimum = 1;
            zoom.ValueChanged += (sender, e) => IDERoutines.SetWorkspaceScale(e.NewValue);

            Globals.Services.Export(new ObjectDrawing());
            foreach (var type in new[] { typeof(CompositionContainer), typeof(AggregateCatalog), typeof(TypeCatalog), typeof(DirectoryCatalog), typeof(CompositionBatch) })
                Globals.Services.Export(new ContainerDrawing(type.FullName));
        }

        public static void ResetWorkspace() {
            IDERoutines.WorkspaceReset();
        }

        public static void FlushLanguages() {
            Globals.Services.FlushLanguages();
        }
    }
}
