using System.IO;
using System.Windows;
using System.Windows.Controls;
using EnvDTE;
using EnvDTE80;
using MEFEditor.Drawing;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals;

namespace MEFEditor
{
    /// <summary>
    /// Interaction logic for MyControl.xaml
    /// </summary>
    public partial class MyControl : UserControl
    {
        private bool isStarted = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="MyControl"/> class.
        /// </summary>
        public MyControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Handles click on the button by starting the editor services and connecting them to the IDE.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event args.</param>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            button1.IsEnabled = false;

            MEFEditor.Globals.Log.OnLog += writeLog;

            // Services are started only on the first run; the DTE below is set on every run.
            if (!isStarted)
            {
                MEFEditor.Drawing.Services.Start(this, Main, compositionPoints, zoom);
                MEFEditor.Parsing.Services.Start();
                MEFEditor.Interpreting.Services.Start();
                // Extensions are looked up in a folder beside the package's own assembly.
                MEFEditor.Globals.Services.Start(Path.Combine(Path.GetDirectoryName(typeof(MEFEditorPackage).Assembly.Location), "Extensions"));
                isStarted = true;
            }

            MEFEditor.Globals.Services.SetDTE(MEFEditorPackage.dte2);

        }



        private void writeLog(string message, LogLevels level)
        {
            // Log events may arrive off the UI thread, and textBox1 may only be touched on its
            // dispatcher thread; BeginInvoke queues the update without blocking the caller.
            textBox1.Dispatcher.BeginInvoke(
                (System.Action)(() => prependLogLine(message, level))
            );
        }

        private void prependLogLine(string message, LogLevels level)
        {
            // Prepending keeps the newest message at the top.
            textBox1.Text = string.Format("{0}, {1} \n", level, message) + textBox1.Text;
        }

        private void workspace_reseter(object sender, RoutedEventArgs e)
        {
            MEFEditor.Drawing.Services.ResetWorkspace();
            // The zoom goes back to its lowest value along with the workspace.
            zoom.Value = zoom.Minimum;
        }
    }
}
