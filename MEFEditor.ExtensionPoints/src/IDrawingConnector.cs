/*
 * Helper passed to IDrawingDefinition.GetDrawing; it supplies an instance canvas, WPF elements for
 * imports, exports and self exports, and join points for instances.
 */
using System;
using System.Windows;

namespace MEFEditor.ExtensionPoints
{
	public interface IDrawingConnector
	{
		InstanceCanvas CreateInstanceCanvas();

		FrameworkElement GetImport(IImport import);

		FrameworkElement GetExport(IExport export);

		FrameworkElement GetSelfExport(IExport selfExport);

		IJoinPoint GetJoinPoint(IInstance instance, Object point);
	}
}
