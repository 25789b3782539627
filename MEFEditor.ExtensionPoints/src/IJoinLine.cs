/*
 * Drawable connecting line that is positioned by two points and can be cloned into a new
 * IJoinLine.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MEFEditor.ExtensionPoints
{
	public interface IJoinLine
	{

		UIElement Drawing { get; }

		void SetPoints(Point from, Point to);

		IJoinLine Clone();
	}
}
