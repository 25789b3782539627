/*
 * Connects two glyphs with one line. Redraw maps each glyph's connect point from its element into
 * the canvas's coordinates and passes both points to the line.
 */
namespace MEFEditor.Drawing {
    using System.Windows;
    using System.Windows.Controls;
    using MEFEditor.ExtensionPoints;

    internal class Join {
        public readonly ConnectGlyph From, To;
        public readonly IJoinLine Line;

        private readonly Canvas _content;

        public Join(ConnectGlyph from, ConnectGlyph to, IJoinLine line, Canvas canvas) {
            From = from;
            To = to;
            Line = line;
            _content = canvas;
        }

        public void Redraw() {
            var source = GetPoint(From);
            var dest = GetPoint(To);

            Line.SetPoints(source, dest);
        }

        public Point GetPoint(ConnectGlyph glyph) {
            // TransformToAncestor throws unless the glyph's element lies inside _content.
            return glyph.RelativeElement.TransformToAncestor(_content).Transform(glyph.ConnectPoint);
        }
    }
}
