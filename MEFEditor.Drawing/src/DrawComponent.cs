/*
 * Builds a component's visual as a vertical stack: a property grid, a row of import labels, a row
 * of export labels, then nested composition points. Every import, export and the self export is
 * registered in the shared ConnectionHandler as it is drawn, so an enclosing container can join
 * them afterwards.
 */
using MEFEditor.Globals;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using System.Windows.Media;

namespace MEFEditor.Drawing
{
    class DrawComponent : StackPanel
    {
        private IComponent _component;

        public DrawComponent(IComponent component, ConnectionHandler connections, object parent)
        {
            _component = component;

            MinWidth = 50;
            MinHeight = 50;

            Background = Brushes.Aqua;

            Margin = new Thickness(10);

            Children.Add(DrawingsFactory.GetDescription(component));

            Children.Add(new DrawImports(component.Imports, connections));
            Children.Add(new DrawExports(component.Exports, connections));

            // The self export maps to the whole panel, so a join to the component itself ends at
            // the panel's center rather than at a member label.
            if (component.SelfExport != null)
                connections.Register(component.SelfExport, this);

            this.ContextMenu = new ContextMenu();
            // Only a component with an instance gets a Remove item and drag and drop; otherwise
            // just its own editations are offered.
            if (component.Instance != null)
            {
                this.SetEditationItems(component.Instance.Editations, parent, ContextMenu);
                this.SetRemoveItem(component.Instance, ContextMenu);
                this.SetDragDrop(component.Instance,parent);
            }
            else
                this.SetEditationItems(component.Editations, parent, ContextMenu);

            if (component.CompositionPoints != null)
                foreach (var compositionPoint in component.CompositionPoints)
                    Children.Add(DrawingsFactory.GetDrawing(compositionPoint, connections, component));
        }
    }
}
