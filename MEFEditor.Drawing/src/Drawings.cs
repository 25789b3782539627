/*
 * Holds the shared static state of one drawing: the user control that supplies templates and
 * content, per-instance persistent data, the set of drawn instances and join points keyed by
 * instance and point. It also builds the import and export connector glyphs, each a small Path
 * whose connect point is the centre of its square or circle. ClearDrawedInstances resets the drawn
 * set and join points, and ClearPersistentData discards stored layout. SetControl must run before
 * DragableTemplate or Content is read, because both dereference the control.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals;
using MEFEditor.Drawing.Compilation;
using MEFEditor.Drawing.Primitives;

namespace MEFEditor.Drawing {
    internal static class Drawings {
        public static void FlushEditations() {
            // InternalInstanceCanvas calls this right after applying a dropped transformation.
            Services.FlushLanguages();
        }

        private static UserControl _control;

        /// <summary>
        /// Keyed by instance ID rather than by object, so layout data found under an ID is reused
        /// by later instances with the same ID.
        /// </summary>
        private static Dictionary<string, PersistentData> _persist = new Dictionary<string, PersistentData>();

        private static HashSet<IInstance> _drawed = new HashSet<IInstance>();

        private static Dictionary<Pair, JoinPoint> _joinPoints = new Dictionary<Pair, JoinPoint>();

        /// <summary>
        /// Controls of the tool window, set by Services.Start.
        /// </summary>
        internal static IUserInterface UserInterface { get; set; }

        public static void SetControl(UserControl control) {
            _control = control;
        }

        internal static PersistentData GetPersistentData(IInstance instance) {
            string key;
            // The root canvas has no containing instance, so null maps to a reserved key and the
            // root still gets its own data.
            if (instance == null) key = ".@noParent";
            else key = instance.ID;
            PersistentData data;
            // The first request creates and stores the data. Later requests return that same
            // object, so changes made to it, such as child positions, persist.
            if (_persist.TryGetValue(key, out data)) return data;

            data = new PersistentData();
            _persist[key] = data;

            return data;
        }

        internal static void ClearPersistentData() {
            // on composition point changed
            _persist.Clear();
        }

        /// <summary>
        /// Forgets the instances and join points of the previous drawing.
        /// </summary>
        internal static void ClearDrawedInstances() {
            _drawed.Clear();
            _joinPoints.Clear();
        }

        internal static void RegisterDrawedInstance(InstanceThumb thumb) {
            _drawed.Add(thumb.Instance);
        }

        internal static bool IsDrawed(IInstance instance) {
            return _drawed.Contains(instance);
        }

        /// <summary>
        /// Join point of the instance's import or export, shared by every canvas of the drawing.
        /// </summary>
        internal static JoinPoint GetJoinPoint(IInstance instance, object point) {
            var key = new Pair(instance, point);
            JoinPoint joinPoint;
            // Join points are created lazily, so the first request for a pair fixes the object
            // that every later request shares.
            if (!_joinPoints.TryGetValue(key, out joinPoint)) {
                joinPoint = new JoinPoint();
                _joinPoints[key] = joinPoint;
            }
            return joinPoint;
        }

        /// <summary>
        /// Runs the drawing action; an exception comes back as the error entry, otherwise null.
        /// </summary>
        internal static ILogEntry DrawingExceptions(this Action action, string description) {
            try {
                action();
                // A null result means the action completed without throwing.
                return null;
            }
            catch (Exception ex) {
                // Only the message goes into the log text; the full exception string, including
                // the stack trace, is passed as the entry's detail.
                return new LogEntry(LogLevels.error, "Error while " + description + ": " + ex.Message, ex.ToString(), null);
            }
        }

        public static ControlTemplate DragableTemplate {
            get {
                // Returns null if the control has no "dragable" resource or it is not a
                // ControlTemplate.
                return _control.Resources["dragable"] as ControlTemplate;
            }
        }

        public static ConnectGlyph GetImport(InstanceThumb sourceThumb, IImport import) {
            var geom = new GeometryGroup();

            // The import glyph is an 8x8 square with a stub line from x 9 to 15 at height 4; the
            // connect point (4,4) returned below is the square's centre.
            var rect = new RectangleGeometry(new Rect(0, 0, 8, 8));
            var line = new LineGeometry(new Point(9, 4), new Point(15, 4));

            geom.Children.Add(rect);
            geom.Children.Add(line);

            var path = new Path();
            path.Data = geom;
            path.Height = 10;
            path.Width = 15;
            path.Stroke = Brushes.Black;

            var res = new StackPanel();
            res.HorizontalAlignment = HorizontalAlignment.Right;

            var dock = new DockPanel();
            dock.Children.Add(path);
            // yes, it is not really docked to the right, but this is made to preserve the size of the path,
            // which otherwise would be stretched
            DockPanel.SetDock(path, Dock.Right); 
            // As the last child of the DockPanel, this empty TextBlock takes the remaining space,
            // so the path keeps its 15x10 size.
            dock.Children.Add(new TextBlock());

            res.Children.Add(dock);

            var label = new TextBlock();
            // The trailing spaces keep the contract text away from the right edge.
            label.Text = import.Contract + "   ";
            label.Foreground = Brushes.Gray;
            label.FontSize = 10;
            res.Children.Add(label);

            // The bottom margin of 10 separates glyphs stacked one below another.
            res.Margin = new Thickness(0, 0, 0, 10);

            return new ConnectGlyph(path, new Point(4, 4), res, sourceThumb);
        }

        public static ConnectGlyph GetExport(InstanceThumb sourceThumb, IExport export) {
            var geom = new GeometryGroup();

            // The export glyph mirrors the import one: a circle of radius 4 centred at (10,4) with
            // a stub line from x 0 to 6, and its connect point (10,4) is the circle's centre.
            var circle = new EllipseGeometry(new Point(10, 4), 4, 4);
            var line = new LineGeometry(new Point(0, 4), new Point(6, 4));

            geom.Children.Add(circle);
            geom.Children.Add(line);

            var path = new Path();
            path.Data = geom;
            path.Height = 10;
            path.Width = 15;
            path.Stroke = Brushes.Black;

            var res = new StackPanel();
            res.HorizontalAlignment = HorizontalAlignment.Left;

            var dock = new DockPanel();
            dock.Children.Add(path);
            // yes, it is not really docked to the left, but this is made to preserve the size of the path,
            // which otherwise would be stretched
            DockPanel.SetDock(path, Dock.Left); 
            dock.Children.Add(new TextBlock());

            res.Children.Add(dock);

            var label = new TextBlock();
            // The leading spaces pad the text away from the glyph on the left; export labels are
            // black while import labels are gray.
            label.Text = "   " + export.Contract;
            label.Foreground = Brushes.Black;
            label.FontSize = 10;
            res.Children.Add(label);

            res.Margin = new Thickness(0, 0, 0, 10);

            return new ConnectGlyph(path, new Point(10, 4), res, sourceThumb);
        }

        public static FrameworkElement Content {
            get { return _control.Content as FrameworkElement; }
        }

        internal static void RefreshDrawing() {
            IDERoutines.RefreshDrawing();
        }
    }
}
