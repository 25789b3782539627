using System.Windows;
using MEFEditor.Drawing.Primitives;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Drawing.Compilation
{
	/// <summary>
	/// Connector handed to the drawing definition of one instance. The glyphs of its imports and
	/// exports join the join points that the canvases draw joins between.
	/// </summary>
	internal class DrawingConnector : IDrawingConnector
	{
		private readonly InstanceThumb _thumb;

		public DrawingConnector(InstanceThumb thumb)
		{
			_thumb = thumb;
		}

		public InstanceCanvas CreateInstanceCanvas()
		{
			return new InternalInstanceCanvas(_thumb);
		}

		public FrameworkElement GetImport(IImport import)
		{
			return register(import, Drawings.GetImport(_thumb, import));
		}

		public FrameworkElement GetExport(IExport export)
		{
			return register(export, Drawings.GetExport(_thumb, export));
		}

		public FrameworkElement GetSelfExport(IExport selfExport)
		{
			return GetExport(selfExport);
		}

		public IJoinPoint GetJoinPoint(IInstance instance, object point)
		{
			return Drawings.GetJoinPoint(instance, point);
		}

		private FrameworkElement register(object point, ConnectGlyph glyph)
		{
			Drawings.GetJoinPoint(_thumb.Instance, point)._glyphs.Add(glyph);
			return glyph;
		}
	}
}
