/*
 * Drag-and-drop payload that InternalInstanceCanvas reads under the "instance" format. On drop,
 * the handler sets Changed when the target's containing instance accepts the edit, and records the
 * target canvas in AfterEditParent.
 */
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals;
using MEFEditor.Globals.Tools;
using Point = System.Windows.Point;
using DragEventArgs = System.Windows.DragEventArgs;
using DataObject = System.Windows.DataObject;
using MEFEditor.Drawing.Compilation;
using MEFEditor.Globals.ComponentModel;
using System.Windows.Threading;

namespace MEFEditor.Drawing.Primitives
{
	/// <summary>
	/// Data holded for instance, which should be edited
	/// </summary>
	internal class DraggedData
	{
		public readonly IInstance Instance;
		/// <summary>
		/// When this is null, drop targets refuse the drop.
		/// </summary>
		public readonly IEditTransformation Transformation;
		public bool Changed = false;
		public InstanceDrawingCanvas AfterEditParent = null;

		public DraggedData(IInstance instance, IEditTransformation transformation)
		{
			Instance = instance;
			Transformation = transformation;
		}


	} // <--class DraggedData

}
