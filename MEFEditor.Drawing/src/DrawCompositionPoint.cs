/*
 * Draws a composition point as a panel with the method name docked on top and each top-level
 * component and container docked left after it, in order.
 */
using MEFEditor.Globals;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using System.Windows.Media;

namespace MEFEditor.Drawing
{
    class DrawCompositionPoint : DockPanel
    {
        private IFuncCall _compPoint;

        public DrawCompositionPoint(IFuncCall compositionPoint, ConnectionHandler connections, object parent)
        {
            this._compPoint = compositionPoint;
            this.MinHeight = 50;
            this.Margin = new Thickness(10);
            this.Background = Brushes.Gray;

            var desc = new TextBlock();
            desc.Text = _compPoint.MethodName;
            DockPanel.SetDock(desc, Dock.Top);
            this.Children.Add(desc);

            this.ContextMenu = new ContextMenu();

            // Editations are filtered against the parent passed in by the caller, not against this
            // point.
            this.SetEditationItems(compositionPoint.Editations, parent, this.ContextMenu);

            foreach (var component in _compPoint.Components)
            {
                // Components flagged IsChild are skipped, so only those without the flag get a
                // drawing at this level.
                if (component.IsChild)
                    continue;

                var drawing = DrawingsFactory.GetDrawing(component, connections, compositionPoint);
                DockPanel.SetDock(drawing, Dock.Left);
                this.Children.Add(drawing);
            }

            foreach (IComponentsContainer container in _compPoint.ComponentsContainers)
            {
                if (container.IsChild)
                    continue;

                // Each container receives a fresh ConnectionHandler, so its joins resolve only
                // against elements registered inside that container, not against components drawn
                // directly here.
                var drawing = DrawingsFactory.GetDrawing(container, new ConnectionHandler(), compositionPoint);
                DockPanel.SetDock(drawing, Dock.Left);
                this.Children.Add(drawing);
            }
        }
    }
}
