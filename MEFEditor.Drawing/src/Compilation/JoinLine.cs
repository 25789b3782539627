using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Drawing.Compilation
{
	/// <summary>
	/// Straight line of a join from an export to an import.
	/// </summary>
	internal class JoinLine : IJoinLine
	{
		private readonly Line _line = new Line { Stroke = Brushes.Black, IsHitTestVisible = false };

		public UIElement Drawing
		{
			get { return _line; }
		}

		public void SetPoints(Point from, Point to)
		{
			_line.X1 = from.X;
			_line.Y1 = from.Y;
			_line.X2 = to.X;
			_line.Y2 = to.Y;
		}

		public IJoinLine Clone()
		{
			return new JoinLine();
		}
	}
}
