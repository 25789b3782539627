using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using MEFEditor.Drawing.Compilation;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Drawing.Definitions
{
	/// <summary>
	/// Drawing of the MEF containers, catalogs and batches: their children in a canvas that takes
	/// dropped instances and, for a container, the joins from exports to imports with the imports
	/// left unsatisfied or ambiguous marked.
	/// </summary>
	[Export(typeof(IDrawingDefinition))]
	internal class ContainerDrawing : IDrawingDefinition
	{
		public ContainerDrawing(string fullName)
		{
			FullName = fullName;
		}

		public string FullName { get; private set; }

		public FrameworkElement GetDrawing(IInstance instance, IDrawingConnector connector)
		{
			var panel = DrawingRoutines.GetHeadingText(instance.Type.FullName, instance.ID);
			panel.Margin = new Thickness(5);

			var path = instance.GetData(Constants.DataField_Path) as string;
			if (path != null)
				panel.Children.Add(DrawingRoutines.GetText("{0} ({1})", path, instance.GetData(Constants.DataField_Pattern)));

			// An empty canvas keeps a size, so instances can be dropped into it.
			var canvas = connector.CreateInstanceCanvas();
			canvas.MinWidth = 100;
			canvas.MinHeight = 50;
			panel.Children.Add(canvas);

			var children = instance.GetData(Constants.DataField_Children) as List<IInstance>;
			if (children != null)
				foreach (var child in children)
					canvas.DrawInstance(child);

			var joins = instance.GetData(Constants.DataField_Joins) as Tuple<IInstance, IExport, IInstance, IImport>[];
			if (joins != null)
				foreach (var join in joins)
					canvas.AddJoin(connector.GetJoinPoint(join.Item1, join.Item2), connector.GetJoinPoint(join.Item3, join.Item4), new JoinLine());

			markImports(instance, connector, Constants.DataField_UnsatisfiedImports, "No export satisfies this import");
			markImports(instance, connector, Constants.DataField_AmbiguousImports, "More than one export satisfies this import");

			return panel;
		}

		private void markImports(IInstance instance, IDrawingConnector connector, string dataField, string error)
		{
			var imports = instance.GetData(dataField) as Tuple<IInstance, IImport>[];
			if (imports != null)
				foreach (var import in imports)
					connector.GetJoinPoint(import.Item1, import.Item2).SetMessages(error, null);
		}
	}
}
