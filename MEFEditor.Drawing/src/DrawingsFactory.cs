/*
 * Maps model objects to their WPF drawings and holds the join lines requested during drawing until
 * layout is done. ConnectionHandler.DrawJoin caches a Connection here; after DrawingContext
 * arranges the canvas, FlushConnections turns every cached entry into a line and empties the
 * cache.
 */
using System.Collections.Generic;
using MEFEditor.Globals;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition.Primitives;
using System.Windows.Media;
using System.ComponentModel.Composition.ReflectionModel;

namespace MEFEditor.Drawing
{
    static class DrawingsFactory
    {
        public static UIElement GetDrawing(IComponent component, ConnectionHandler connections, object parent = null)
        {
            return new DrawComponent(component, connections, parent);
        }
        public static UIElement GetDrawing(IFuncCall compositionPoint, ConnectionHandler connections, object parent)
        {
            return new DrawCompositionPoint(compositionPoint, connections, parent);
        }
        public static UIElement GetDrawing(IComponentsContainer container, ConnectionHandler connections, object parent)
        {
            return new DrawComponentsContainer(container, connections, parent);
        }
        public static UIElement GetDescription(IComposable composable)
        {
            return new DrawDescription(composable);
        }

        /// <summary>
        /// The list is static, so connections from every handler and every nested drawing
        /// accumulate in one list until the next flush.
        /// </summary>
        private static List<Connection> _connections = new List<Connection>();

        /// <summary>
        /// Pro pořadí musí jít součásti kontejneru první
        /// </summary>
        public static void CacheConnection(Connection connection)
        {
            _connections.Add(connection);
        }
        public static void FlushConnections(Canvas parent)
        {
            foreach (var connection in _connections)
            {
                // A connection whose two ends are the same element draws nothing.
                if (connection.From == connection.To)
                    continue;

                // Each end's top-left corner is mapped into canvas coordinates, which requires
                // both ends to be descendants of parent.
                var fromPos = connection.From.TransformToAncestor(parent).Transform(new Point(0, 0));
                var toPos = connection.To.TransformToAncestor(parent).Transform(new Point(0, 0));


                // Shifting by half the size moves the point to the center: an element at (40, 20)
                // sized 60 by 30 gives (70, 35).
                fromPos.X += connection.From.ActualWidth / 2;
                fromPos.Y += connection.From.ActualHeight / 2;

                toPos.X += connection.To.ActualWidth / 2;
                toPos.Y += connection.To.ActualHeight / 2;

                var gLine = new LineGeometry();
                gLine.StartPoint = fromPos;
                gLine.EndPoint = toPos;

                var path = new System.Windows.Shapes.Path();
                path.Data = gLine;
                path.Stroke = Brushes.Red;
                path.StrokeThickness = 2;
                path.Opacity = 0.5;
                parent.Children.Add(path);

                // The ends get z-index 1 and the line gets 0, so the line lies beneath its end
                // elements.
                Panel.SetZIndex(connection.From, 1);
                Panel.SetZIndex(connection.To, 1);
                Panel.SetZIndex(path, 0);
            }
            _connections.Clear();
        }
    }
}
