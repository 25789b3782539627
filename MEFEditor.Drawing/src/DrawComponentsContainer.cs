/*
 * Draws a container as a bordered stack holding its description, its components and its
 * subcontainers, all sharing one ConnectionHandler, and then requests a line for every join.
 */
using MEFEditor.Globals;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel.Composition.ReflectionModel;
using System.Windows.Media;

namespace MEFEditor.Drawing
{
    class DrawComponentsContainer : Border
    {
        StackPanel stack = new StackPanel();
        public DrawComponentsContainer(IComponentsContainer container, ConnectionHandler connections, object parent)
        {
            Margin = new Thickness(10);
            Padding = new Thickness(2);
            Background = Brushes.SkyBlue;
            this.Child = stack;

            stack.Children.Add(DrawingsFactory.GetDescription(container));
            stack.Background = Brushes.Orange;

            foreach (var component in container.Components)
                stack.Children.Add(DrawingsFactory.GetDrawing(component, connections, container));

            foreach (var subcontainer in container.Containers)
                stack.Children.Add(DrawingsFactory.GetDrawing(subcontainer, connections, container));

            // Joins come after every child is drawn because DrawJoin silently skips any end the
            // children have not yet registered.
            foreach (var join in container.Joins)
                connections.DrawJoin(join.Import, join.Export);

            ContextMenu = new ContextMenu();

            // Menu items and drag and drop come from the container instance's editations, filtered
            // against this container's parent.
            this.SetEditationItems(container.Instance.Editations, parent, ContextMenu);
            this.SetDragDrop(container.Instance, parent);
            this.SetRemoveItem(container.Instance, ContextMenu);
        }
    }
}
