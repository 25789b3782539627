/*
 * Draws a half-transparent copy of a dragged element in an adorner layer and moves it by
 * translation alone. A drag handler feeds pointer positions to LeftOffset and TopOffset, which
 * subtract the grab point and clamp the result inside the owner's actual size. Each change asks
 * the layer to update, and the layer then reads GetDesiredTransform with the new offsets. When the
 * drag ends, ContentRelativePos maps the last offset into another element's coordinates.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MEFEditor.Drawing {
    internal class DragAdorner : Adorner {
        protected UIElement _child;
        protected FrameworkElement _owner;
        protected FrameworkElement _bounds;
        private Point _center;
        public double scale = 1;
        private double _leftOffset, _topOffset;

        public DragAdorner(FrameworkElement owner, UIElement adornElement, Point center)
        : base(owner) {
            _owner = owner;
            _bounds = owner;
            // The grab point inside the dragged element is subtracted from every pointer position,
            // so the preview keeps that spot under the cursor.
            _center = center;
            var brush = new VisualBrush(adornElement);
            brush.Opacity = 0.5;

            var rect = new Rectangle();
            rect.RadiusX = 3;
            rect.RadiusY = 3;
            // Uses DesiredSize, so the adorned element must already have been measured, or the
            // preview has zero size.
            rect.Width = adornElement.DesiredSize.Width;
            rect.Height = adornElement.DesiredSize.Height;
            rect.Fill = brush;

            _child = rect;
        }
        #region Properties
        public double LeftOffset {
            get {
                return _leftOffset;
            }
            set {
                _leftOffset = value - _center.X;
                // Limits the right edge by the preview's width. E.g. scope width 400 and preview
                // width 100 give a largest offset of 300.
                _leftOffset = Math.Min(_bounds.ActualWidth - _child.DesiredSize.Width, _leftOffset);
                // Checked after the upper limit, so when the scope is narrower than the preview
                // the offset becomes 0.
                if (_leftOffset < 0) _leftOffset = 0;
                UpdatePosition();
            }
        }
        public double TopOffset {
            get {
                return _topOffset;
            }
            set {
                _topOffset = value - _center.Y;
                // Clamped the same way as LeftOffset: first against the owner height minus the
                // preview height, then against 0.
                _topOffset = Math.Min(_bounds.ActualHeight - _child.DesiredSize.Height, _topOffset);
                if (_topOffset < 0) _topOffset = 0;
                UpdatePosition();
            }
        }

        public Point ContentRelativePos(FrameworkElement relativeTo) {
            var pt = new Point(_leftOffset, _topOffset);
            // The offsets are in the owner's coordinates; the result is the preview's top-left
            // corner as seen from relativeTo.
            return _owner.TransformToVisual(relativeTo).Transform(pt);
        }

        private void UpdatePosition() {
            AdornerLayer adornerLayer = this.Parent as AdornerLayer;
            if (adornerLayer != null) {
                // Updating the layer makes it query GetDesiredTransform again, so the new offsets
                // take effect.
                adornerLayer.Update(this.AdornedElement);
            }
        }
        #endregion
        #region Content
        protected override Visual GetVisualChild(int index) {
            // There is exactly one visual child, so the index is not checked.
            return _child;
        }

        protected override int VisualChildrenCount {
            get {
                return 1;
            }
        }

        protected override Size MeasureOverride(Size finalSize) {
            _child.Measure(finalSize);
            return _child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize) {
            // The child is arranged at the origin; the translation from GetDesiredTransform
            // supplies its actual position.
            _child.Arrange(new Rect(_child.DesiredSize));
            return finalSize;
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform) {

            GeneralTransformGroup result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            // The translation is added after the base transform, so the offsets apply in the
            // adorned element's space.
            result.Children.Add(new TranslateTransform(_leftOffset, _topOffset));
            return result;

        }
        #endregion
    }
}
