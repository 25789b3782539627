/*
 * A draggable thumb for one drawn instance. Starting a drag builds DraggedData and shows a
 * DragAdorner over a drag scope. The scope is the parent canvas, or the whole drawing when the
 * parent instance allows the child to be excluded. DoDragDrop then blocks while canvases judge and
 * apply the drop. Afterwards the final preview position is written to the thumb and to the
 * persistent data of the canvas that received it, and the drawing is refreshed only for an
 * accepted drop that changed edits. Active editations of the instance become context menu items.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using MEFEditor.ExtensionPoints;
using System.Collections.Generic;
using MEFEditor.Drawing.Primitives;

namespace MEFEditor.Drawing {
    internal class InstanceThumb : Thumb, IComparable<InstanceThumb> {
        private bool _isDragged;
        private FrameworkElement _main;
        private DragAdorner _adorner;
        private FrameworkElement _dragScope;
        /// <summary>
        /// Starts true, so the first drag always writes a position even if no drag-over event moved
        /// the preview.
        /// </summary>
        private bool _posChanged = true;
        private AdornerLayer _layer;
        public readonly IInstance Instance;
        public readonly InstanceDrawingCanvas ContainingParent;
        private DraggedData _draggedData;

        public InstanceThumb (IInstance instance, InstanceDrawingCanvas parent) {
            if (instance == null)
                throw new ArgumentNullException("instance cannot be null");

            Instance = instance;
            _main = Drawings.Content;

            ContainingParent = parent;

            setEditations();
        }

        private void setEditations() {
            DragStarted += (sender, e) => {
                checkDrag(e);
            };
            DragOver += (sender, e) => {
                // Handling the event here stops it from bubbling to the enclosing canvas, so a
                // drop onto the thumb itself is refused.
                e.Handled = true;
                e.Effects = DragDropEffects.None;
            };
            Drop += (sender, e) => {
                e.Handled = true;
            };
            AllowDrop = true;
            foreach (var _edit in Instance.Editations.GetEditations()) {
                 // The local copy gives each click handler its own editation.
                 var edit = _edit;
                if (edit.IsActive) {
                    var item = new MenuItem();
                    item.Header = edit.MenuEntry;
                    item.Click += (sender, e) => {
                        // The transformation is built at click time from the identity
                        // transformation and applied through the IDE.
                        IDERoutines.ApplyTransformation(edit.MakeTransformation(StandardTransformations.Identity));
                    };
                    // The menu is created on the first active editation, so a thumb without any
                    // has no context menu.
                    if (ContextMenu == null)
                        ContextMenu = new ContextMenu();
                    ContextMenu.Items.Add(item);
                }
            }
        }

        private void checkDrag(DragStartedEventArgs e) {
            // The flag stops a second drag from starting while DoDragDrop, which blocks until the
            // drop ends, is still running.
            if (!_isDragged) {
                e.Handled = true;
                _isDragged = true;
                
                prepareDrag(e);

                // prepareDrag has already subscribed the adorner handler, so it must be
                // unsubscribed before aborting when no adorner layer exists.
                if (_layer == null) {
                    _dragScope.PreviewDragOver -= updateAdorner;
                    _isDragged = false;
                    return;
                }

                var data = new DataObject("instance", _draggedData);

                // While this call blocks, updateAdorner moves the preview, and a canvas's Drop
                // handler may set AfterEditParent and Changed on _draggedData.
                DragDropEffects effect = DragDrop.DoDragDrop(this, data, DragDropEffects.Move);
                // Runs whatever the effect, so the thumb moves to where the preview last stood
                // even when every canvas refused the drop.
                refreshPosition();

                // A full redraw happens only when a canvas accepted the drop and some edit was
                // recorded; a plain move needs only the repositioning above.
                if (effect != DragDropEffects.None && _draggedData.Changed) {
                    Drawings.RefreshDrawing();
                }

                cancelDrag();
                _isDragged = false;
            }
        }

        private void refreshPosition() {
            if (_posChanged) {
                // AfterEditParent is the canvas that accepted the drop, or the original parent if
                // none did.
                var pos = _adorner.ContentRelativePos(_draggedData.AfterEditParent);
                Canvas.SetTop(this, pos.Y);
                Canvas.SetLeft(this, pos.X);
                // The position is stored under the receiving canvas's containing instance, where
                // setThumbPosition looks it up when that canvas draws this instance again.
                var position = Drawings.GetPersistentData(_draggedData.AfterEditParent.ContainingInstance).
                    ChildPosition(Instance);
                position.Offset = pos;
                _posChanged = false;
                ContainingParent.RedrawJoins();
            }
        }

        private void updateAdorner (object sender, DragEventArgs e) {
            // The pointer is read in drag-scope coordinates, which are the same coordinates the
            // adorner clamps against.
            Point pos = e.GetPosition(_dragScope);
            _adorner.LeftOffset = pos.X;
            _adorner.TopOffset = pos.Y;
            _posChanged = true;
        }

        private void cancelDrag() {
            _layer.Remove(_adorner);
            _dragScope.PreviewDragOver -= updateAdorner;

            _dragScope = null;
            _draggedData = null;
        }

        private void prepareDrag(DragStartedEventArgs e) {
            _dragScope = ContainingParent;
            bool changed = false;
            // With no containing instance, as on the root canvas, the identity transformation
            // stays and Changed stays false.
            IEditTransformation transformation = StandardTransformations.Identity;
            
            var containingInstance = ContainingParent.ContainingInstance;
            if (containingInstance != null) {
                // A non-null result means the parent lets this child leave, so the scope widens to
                // the whole drawing and the drop counts as a change.
                var excluding = containingInstance.Editations.ExcludeChild(Instance, transformation);
                if (excluding != null) {
                    _dragScope = _main;
                    transformation = excluding;
                    changed = true;
                }
                else 
                    transformation = null;
            }
            _draggedData = new DraggedData(Instance, transformation);
            _draggedData.AfterEditParent = ContainingParent;
            _draggedData.Changed = changed;

            // This subscription happens before the layer check; checkDrag removes it on the path
            // where no layer exists.
            _dragScope.PreviewDragOver += updateAdorner;
            _layer = AdornerLayer.GetAdornerLayer(_dragScope);
            _adorner = new DragAdorner(_dragScope, this,
                            new Point(e.HorizontalOffset, e.VerticalOffset));

            if (_layer == null)
                return;

            _layer.Add(_adorner);
        }

        public int CompareTo(InstanceThumb other) {
            // Larger sorts first.
            var mine = Math.Max(DesiredSize.Width, DesiredSize.Height);
            var their = Math.Max(other.DesiredSize.Width, other.DesiredSize.Height);

            // The arguments are reversed. For example, sizes of 120 here and 80 for the other give
            // 80.CompareTo(120) = -1, so the larger thumb comes first.
            return their.CompareTo(mine);		// bigger is lesser
        }
    }
}
