/*
 * Redraws a source's top-level components side by side on a canvas, sizes the canvas to fit,
 * forces layout, and then draws the cached join lines over it. Errors go to a text box, newest
 * first.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel.Composition.Primitives;
using System.ComponentModel.Composition.ReflectionModel;
using MEFEditor.Globals;
using Microsoft.VisualBasic;

namespace MEFEditor.Drawing
{
    public class DrawingContext
    {
        private Canvas _outp;
        private TextBox _errL;

        /// <summary>
        /// Next free x position; after a redraw it also equals the canvas width.
        /// </summary>
        private double _outpLeftOffs = 0;
        private double _outpMaxBottom = 0;

        public DrawingContext(Canvas output, TextBox errorList)
        {
            _outp = output;
            _errL = errorList;
        }

        public void WriteError(string errorMessage)
        {
            _errL.Text = errorMessage + Environment.NewLine + _errL.Text;
        }

        public void Redraw(ISource source)
        {
            if (source == null)
                throw new NullReferenceException("Exploring context cannot be null");

            _outp.Children.Clear();
            _outpMaxBottom = _outpLeftOffs = 0;

            // Each top-level component gets its own ConnectionHandler, so joins are resolved
            // within one component's drawing.
            foreach (var component in source.Components)
                _redraw(component);

            //handling size and positioning of source
            _outp.Height = _outpMaxBottom;
            _outp.Width = _outpLeftOffs;
            // Layout has to run before FlushConnections, because line ends use positions and
            // ActualWidth and ActualHeight, which exist only after Measure and Arrange.
            _outp.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            _outp.Arrange(new Rect(1, 110, _outp.Width, _outp.Height));
            DrawingsFactory.FlushConnections(_outp);
            _clear();
        }
        private void _redraw(IComponent component)
        {
            var drawing = DrawingsFactory.GetDrawing(component, new ConnectionHandler());
            drawing.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Canvas.SetLeft(drawing, _outpLeftOffs);
            // Drawings 100 and 80 wide land at x 0 and 110, leaving a width of 200 that includes
            // the trailing gap of 10.
            _outpLeftOffs += drawing.DesiredSize.Width + 10;
            _outp.Children.Add(drawing);

            if (_outpMaxBottom < drawing.DesiredSize.Height)
                _outpMaxBottom = drawing.DesiredSize.Height;
        }
        private void _clear()
        {
        }
    }
}
