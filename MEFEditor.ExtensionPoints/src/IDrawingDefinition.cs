/*
 * Produces a WPF element for an instance with the help of an IDrawingConnector, and is identified
 * by FullName.
 */
using System.Windows;
namespace MEFEditor.ExtensionPoints
{
	public interface IDrawingDefinition
	{

		string FullName { get; }

		FrameworkElement GetDrawing(IInstance instance, IDrawingConnector connector); 
	}
}
