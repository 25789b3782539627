using System.Windows;
using System.Windows.Media;
using DragEventArgs = System.Windows.DragEventArgs;
using MEFEditor.Globals;
using System;
using DataObject = System.Windows.DataObject;
using System.Windows.Controls;
using MEFEditor.Globals.ChangesHandling;
using MEFEditor.Drawing.Compilation;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Drawing.Primitives
{
	/// <summary>
    /// Default canvas, which is used in instance drawing.
    /// </summary>
    internal class InternalInstanceCanvas : InstanceDrawingCanvas
    {
		


		/// <summary>
		/// Inits instance canvas. Each instance canvas can be accepted
		/// to extend draggable editation to another editable canvas
		/// and it recieves instances
		/// </summary>
		/// <param name="containingInstance">Containing instance.</param>
		internal InternalInstanceCanvas(InstanceThumb containingInstance) :
			base(containingInstance)
		{
			this.Background = Brushes.Transparent;
			this.AllowDrop = true;

			DragOver += onDragOver;
			Drop += onDrop;
		}

        #region drop handling

        internal void onDragOver(object sender, DragEventArgs e)
        {
			dragDropHandler(e, false);
        }

        internal void onDrop(object sender, DragEventArgs e)
        {
			dragDropHandler(e, true);
        }

		private void dragDropHandler(DragEventArgs e, bool writeEdits)
		{
            // Marked handled with no effect first, so every early return refuses the drop.
            e.Handled = true;
			e.Effects = DragDropEffects.None;

            if (!e.Data.GetDataPresent("instance"))
				return;

			var data = e.Data.GetData("instance") as DraggedData;
            if (data == null)
                return;
			if (data.Transformation == null)
				return;
			IInstance inst = data.Instance;
			// Dropping into the canvas that already holds the instance is refused.
			if (_instances.Contains(inst))		// cannot insert back to original canvas
				return;
			if (inst == ContainingInstance)
			{	// cannot insert instance to its creator
                e.Effects = DragDropEffects.None;
                return;
			}
			
			var transform = data.Transformation;
			if (ContainingInstance != null)
			{
				// The containing instance can change the transformation or refuse it by returning
				// null.
				transform = ContainingInstance.Editations.Accept(inst, transform);
				if (transform == null)
					return;

				if (writeEdits)
					data.Changed = true;
			}

			e.Effects = DragDropEffects.Move;

			// Drag-over only reports whether a drop is allowed; edits happen only on an actual
			// drop.
			if (writeEdits)
			{
				data.AfterEditParent = this;
				// No redraw here; the caller that started the drag handles redrawing.
				IDERoutines.ApplyTransformation(transform, false);
			}
		}

        #endregion // drop handling



    } // <-- class InternalInstanceCanvas
}
