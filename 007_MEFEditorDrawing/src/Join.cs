namespace MEFEditor.Drawing {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Shapes;

    /// <summary>
    /// Line between an export glyph and an import glyph, in the coordinates of the canvas that owns
    /// it.
    /// </summary>
    internal class Join {
        public readonly ConnectGlyph From, To;
        public readonly Line Line;

        private readonly Canvas _content;

        public Join(ConnectGlyph from, ConnectGlyph to, Line line, Canvas canvas) {
            From = from;
            To = to;
            Line = line;
            _content = canvas;
        }

        public void Redraw() {
            var source = GetPoint(From);
            var dest = GetPoint(To);

            Line.X1 = source.X;
            Line.Y1 = source.Y;
            Line.X2 = dest.X;
            Line.Y2 = dest.Y;
        }

        public Point GetPoint(ConnectGlyph glyph) {
            // Throws if the glyph is not a visual descendant of the canvas, so a join must belong
            // to a canvas enclosing both ends.
            return glyph.RelativeElement.TransformToAncestor(_content).Transform(glyph.ConnectPoint);
        }
    }
}
