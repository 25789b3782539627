using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Shapes;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Drawing.Compilation
{
	/// <summary>
	/// Import or export of one instance, with the glyphs that draw it.
	/// </summary>
	internal class JoinPoint : IJoinPoint
	{
		internal readonly List<ConnectGlyph> _glyphs = new List<ConnectGlyph>();

		/// <summary>
		/// Errors paint the glyphs red and warnings orange; the messages are their tooltip.
		/// </summary>
		public void SetMessages(string errors, string warnings)
		{
			var brush = errors != null ? Brushes.Red : warnings != null ? Brushes.Orange : Brushes.Black;
			var text = (errors + "\n" + warnings).Trim();
			foreach (var glyph in _glyphs)
			{
				glyph.ToolTip = text == "" ? null : text;
				var shape = glyph.RelativeElement as Shape;
				if (shape != null)
					shape.Stroke = brush;
			}
		}
	}
}
