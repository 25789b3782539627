using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Drawing.Definitions
{
	/// <summary>
	/// Drawing of every type without its own definition: the type name and ID, then the exports
	/// and imports as glyphs.
	/// </summary>
	[Export(typeof(IDrawingDefinition))]
	internal class ObjectDrawing : IDrawingDefinition
	{
		public string FullName
		{
			get { return "System.Object"; }
		}

		public FrameworkElement GetDrawing(IInstance instance, IDrawingConnector connector)
		{
			var panel = DrawingRoutines.GetHeadingText(instance.Type.FullName, instance.ID);
			panel.Margin = new Thickness(5);

			var info = instance.Type.ComponentInfo;
			if (info == null)
				return panel;

			foreach (var export in info.SelfExports)
				panel.Children.Add(connector.GetSelfExport(export));
			foreach (var export in info.Exports)
				panel.Children.Add(connector.GetExport(export));
			foreach (var import in info.Imports)
				panel.Children.Add(connector.GetImport(import));

			return panel;
		}
	}
}
