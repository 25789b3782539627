/*
 * Lays out one label per export definition in a horizontal row, naming the first member the export
 * reflects on, and registers each label in the ConnectionHandler keyed by its ExportDefinition so
 * joins can find it.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using System.Windows.Media;
using System.Reflection;
using MEFEditor.Globals;
using System.Windows;

namespace MEFEditor.Drawing
{
    class DrawExports : StackPanel
    {
        public DrawExports(IEnumerable<ExportDefinition> definitions, ConnectionHandler connections)
        {
            Orientation = System.Windows.Controls.Orientation.Horizontal;

            if (definitions == null)
                return;

            foreach (var export in definitions)
            {
                var lazyMemberInfo = ReflectionModelServices.GetExportingMember(export);
                var accessors = lazyMemberInfo.GetAccessors();

                // An export without accessors gets no label and no registration, so any join to it
                // is skipped later.
                if (accessors == null)
                    continue;

                var member = accessors[0];
                var val = new TextBlock();
                val.Text = member.Name;
                val.Background = Brushes.DarkSeaGreen;
                val.Margin = new Thickness(10);

                connections.Register(export, val);
                this.Children.Add(val);
            }
        }
    }
}
