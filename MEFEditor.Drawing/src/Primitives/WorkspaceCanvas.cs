using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Drawing.Primitives
{
	/// <summary>
	/// Top-level canvas of the tool window: it draws the instances without a parent, takes the
	/// instances dragged out of their containers and shows errors and waiting messages.
	/// </summary>
	internal class WorkspaceCanvas : InternalInstanceCanvas
	{
		internal WorkspaceCanvas() :
			base(null)
		{
		}

		internal void SetZoom(double scale)
		{
			LayoutTransform = new ScaleTransform(scale, scale);
		}

		internal void Reset()
		{
			Clear();
			Refresh();
		}

		internal void ShowError(ILogEntry error)
		{
			Clear();
			var text = DrawingRoutines.GetHeadingText(error.Message, error.Description);
			text.Margin = new Thickness(50);
			Children.Add(text);
		}

		internal void ShowLoadingBar(string message)
		{
			Clear();
			var stack = new StackPanel();
			stack.Children.Add(DrawingRoutines.GetText(message));
			stack.Children.Add(new ProgressBar { IsIndeterminate = true, Height = 10 });
			stack.Margin = new Thickness(50);
			Children.Add(stack);
		}
	}
}
