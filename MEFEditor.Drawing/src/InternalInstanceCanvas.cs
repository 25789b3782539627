/*
 * A canvas holding the instance thumbs and join lines of one instance's content, or of the root
 * when it has no containing instance. DrawInstance builds a thumb from the type's drawing
 * definition, and its connector registers glyphs in the shared glyph map; AddJoin later looks up
 * two glyphs there and adds a line between them. Measuring estimates a roughly square grid of the
 * thumbs. The first arrange places the thumbs from stored positions or a row-wrapping layout, and
 * every arrange redraws the joins here and in all enclosing canvases. Drag-over and drop ask the
 * containing instance to accept the dragged instance, and only a drop applies the transformation.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using MEFEditor.Drawing.Primitives;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.Drawing;
using System.Linq;

namespace MEFEditor.Drawing {
    internal class InternalInstanceCanvas : InstanceCanvas {

        private const int InstanceMargin = 50;

        /// <summary>
        /// These form the cursor of the row-wrapping layout in setPersistentPosition; both start
        /// one margin in from the edge.
        /// </summary>
        private double _widthOffs = InstanceMargin, _heightOffs = InstanceMargin;
        private double _maxHeight;
        private bool _posInitialized;

        private readonly InternalInstanceCanvas _parentCanvas;

        private readonly List<Join> _joins = new List<Join>();
        private readonly List<InstanceThumb> _thumbs = new List<InstanceThumb>();
        private readonly HashSet<IInstance> _instances = new HashSet<IInstance>();

        /// <summary>
        /// Glyphs keyed by InstancePair. A nested canvas uses the dictionary passed to its
        /// constructor instead of this empty one.
        /// </summary>
        private readonly Dictionary<object, ConnectGlyph> _connects = new Dictionary<object, ConnectGlyph>();

        public InternalInstanceCanvas() {
            init();
        }

        internal InternalInstanceCanvas(InstanceThumb containingInstance, Dictionary<object, ConnectGlyph> connects) {
            if (_connects == null) throw new ArgumentNullException();
            _connects = connects;
            ContainingInstance = containingInstance.Instance;
            // The canvas that holds the containing thumb; RedrawJoins walks up through it.
            _parentCanvas = containingInstance.ContainingParent;

            init();
        }

        private void init() {
            Background = Brushes.Transparent;
            AllowDrop = true;
            DragOver += onDragOver;
            Drop += onDrop;
        }

        public override void AddJoin(IInstance exportingInstance, IExpDefinition export, IInstance importingInstance, IImpDefinition import) {
            var importPair = new InstancePair(importingInstance, import);
            var exportPair = new InstancePair(exportingInstance, export);

            // The indexer throws if either glyph was not registered, so both instances must be
            // drawn before their join is added.
            var from = _connects[exportPair];
            var to = _connects[importPair];

            var line = new Line();
            var join = new Join(from, to, line, this);

            var converter1 = new GlyphConverter(this, join.From);
            var converter2 = new GlyphConverter(this, join.To);

            line.Stroke = Brushes.Red;
            Children.Add(line);
            _joins.Add(join);
        }

        protected override Size ArrangeOverride(Size arrangeSize) {
            // Positions are assigned only once, on the first arrange, when the thumbs' desired
            // sizes and the width available for wrapping are known.
            if (!_posInitialized) {
                _posInitialized = true;
                foreach (var instanceThumb in _thumbs) {
                    setThumbPosition(instanceThumb, arrangeSize);
                }
            }
            var result = base.ArrangeOverride(arrangeSize);

            // Runs after the base arrange, so the thumbs are at their final places when the join
            // endpoints are computed.
            RedrawJoins();

            return result;
        }

        internal void RedrawJoins() {
            foreach (var join in _joins) {
                join.Redraw();
            }
            // Walks up to the root so each enclosing canvas recomputes its joins too.
            if (_parentCanvas != null) _parentCanvas.RedrawJoins();
        }

        protected override Size MeasureOverride(Size constraint) {
            List<Size> sizes = new List<Size>();

            foreach (UIElement element in Children) {
                element.Measure(constraint);
                // Join lines are measured but left out of the size estimate.
                if (!(element is Line)) {
                    sizes.Add(element.DesiredSize);
                }
            }
            // The column count is floor(sqrt(n)) + 1, so 4 thumbs give 3 columns and 0 thumbs give
            // 1.
            int cols = Math.Max((int)Math.Sqrt(sizes.Count) + 1, 1);
            int c = 1; double max = 0;
            {
                double width = max, maxWid = max;
                double height = max, maxHeight = max;
                foreach (var elSize in sizes) {
                    width += elSize.Width + InstanceMargin;
                    maxHeight = Math.Max(elSize.Height, maxHeight);

                    // Every cols-th element closes a row: the row's width is kept as a candidate
                    // for the maximum, and its tallest height plus a margin is added.
                    if (c % cols == 0) {
                        maxWid = Math.Max(width, maxWid);
                        height += InstanceMargin + maxHeight;
                        maxHeight = width = 0;
                    }
                    c++;
                }
                // The open last row is counted here. When the last row closed exactly, this still
                // adds one margin with a zero height.
                maxWid = Math.Max(width, maxWid);
                height += InstanceMargin + maxHeight;

                // Example: two 100x60 thumbs give 2 columns and a row width of 300 and height of
                // 110, then 160 after the closing step, so the result is 350x210.
                return new Size(maxWid + InstanceMargin, height + InstanceMargin);
            }
        }

        private void setThumbPosition(InstanceThumb thumb, Size arrSize) {
            var pos = Drawings.GetPersistentData(ContainingInstance).
                ChildPosition(thumb.Instance);
            // Only positions not yet valid are computed; valid ones stored by earlier drawings or
            // drags are reused as they are.
            if (!pos.IsValid) {
                setPersistentPosition(thumb, arrSize, pos);
            }
            Canvas.SetLeft(thumb, pos.Left);
            Canvas.SetTop(thumb, pos.Top);
        }

        private void setPersistentPosition(InstanceThumb thumb, Size arrSize, DPosition position) {
            var size = thumb.DesiredSize;

            // The thumb takes the cursor's current value before the cursor advances past it.
            double x = _widthOffs, y;

            _widthOffs += InstanceMargin + size.Width;
            _maxHeight = Math.Max(size.Height, _maxHeight);

            // On wrap the thumb goes to the start of the next row. The running offset then passes
            // this thumb, so the next thumb is placed after it.
            if (_widthOffs > arrSize.Width) {
                _heightOffs += _maxHeight + InstanceMargin;
                _maxHeight = size.Height;
                x = InstanceMargin;
                _widthOffs = 2 * InstanceMargin + size.Width;
            }
            // y is read after a possible wrap, so a wrapped thumb lands on the new row.
            y = _heightOffs;
            position.Left = x;
            position.Top = y;
            position.IsValid = true;
        }

        private void setThumbContent(InstanceThumb thumb, FrameworkElement element) {
            var tmpl = Drawings.DragableTemplate;
            thumb.Template = tmpl;
            // The template must be applied before FindName can find its parts; it needs a Grid
            // named "Content", or the Add below throws.
            thumb.ApplyTemplate();

            var content = tmpl.FindName("Content", thumb) as Grid;
            content.Children.Add(element);
        }

        public override void DrawInstance(IInstance instance) {
            _instances.Add(instance);

            var def = DrawingDefinitionsProvider.GetDefinition(instance.Type);
            var thumb = new InstanceThumb(instance, this);

            // The connector receives this canvas, the thumb and the shared glyph map, where glyphs
            // made for the instance are stored for AddJoin.
            var connector = new DrawingConnector(this, thumb, _connects);
            var element = def.GetDrawing(instance, connector);

            setThumbContent(thumb, element);
            _thumbs.Add(thumb);
            Children.Add(thumb);
        }

        public IInstance ContainingInstance { get; private set; }

        private void onDragOver(object sender, DragEventArgs e) {
            dragDropHandler(e, false);
        }

        private void onDrop(object sender, DragEventArgs e) {
            dragDropHandler(e, true);
        }

        private void dragDropHandler(DragEventArgs e, bool writeEdits) {
            // The event is always handled so outer canvases don't process it too, and the drop is
            // refused until every check passes.
            e.Handled = true;
            e.Effects = DragDropEffects.None;
            if(!e.Data.GetDataPresent("instance")) return;

            var data = e.Data.GetData("instance") as DraggedData;
            if (data == null) return;

            // A null transformation means the source parent refused to release the child.
            if (data.Transformation == null) return;

            var instance = data.Instance;
            // An instance cannot be dropped into its own content.
            if (instance == ContainingInstance) {
                e.Effects = DragDropEffects.None;
                return;
            }
            var transformation = data.Transformation;
            if (ContainingInstance != null) {
                // The containing instance may return an adjusted transformation, or null to
                // refuse.
                transformation = ContainingInstance.Editations.Accept(instance, transformation);
                if (transformation == null) return;

                // Only canvases with a containing instance mark the drop as a change; a root drop
                // keeps the flag set in prepareDrag.
                if (writeEdits) data.Changed = true;
            }
            e.Effects = DragDropEffects.Move;
            // Drag-over only reports whether the drop would be accepted; the drop records the
            // receiving canvas, applies the transformation and flushes the edits.
            if (writeEdits) {
                data.AfterEditParent = this;
                transformation.Apply();
                Drawings.FlushEditations();
            }
        }
    }
}
