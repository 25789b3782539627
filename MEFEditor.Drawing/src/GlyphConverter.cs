/*
 * A one-way binding converter that ignores the bound value and returns the X or Y coordinate of a
 * glyph's connect point in the canvas's coordinates, picked by a boolean converter parameter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;


namespace MEFEditor.Drawing {
    internal class GlyphConverter : IValueConverter {
        private Canvas _content;
        private ConnectGlyph _glyph;

        public GlyphConverter(Canvas content, ConnectGlyph glyph) {
            _content = content;
            _glyph = glyph;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // The parameter must be a boxed bool, otherwise the cast throws; true selects X and
            // false selects Y.
            bool isX = (bool)parameter;

            var joinPoint = getJoinPoint(_glyph);
            if (isX) {
                return joinPoint.X;
            }
            else {
                return joinPoint.Y;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Coordinates cannot be mapped back, so only one-way bindings can use this converter.
            throw new NotSupportedException();
        }

        private Point getJoinPoint(ConnectGlyph glyph) {
            // TransformToAncestor throws unless the glyph's element is inside _content.
            return glyph.RelativeElement.TransformToAncestor(_content).Transform(glyph.ConnectPoint);
        }
    }
}
