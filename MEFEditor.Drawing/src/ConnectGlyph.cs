/*
 * Wraps the drawn content of one import or export connector, and records the point where join
 * lines attach, the element whose coordinates that point uses, and the owning thumb.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MEFEditor.Drawing {
    internal class ConnectGlyph : Grid {
        public readonly Point ConnectPoint;
        public readonly FrameworkElement RelativeElement;

        /// <summary>
        /// The connectPoint is given in the local coordinates of relativeElement, and
        /// GlyphConverter and Join map it into their canvas.
        /// </summary>
        public ConnectGlyph(FrameworkElement relativeElement, Point connectPoint, FrameworkElement content,
            InstanceThumb sourceThumb) {
            if (sourceThumb == null)
                throw new ArgumentNullException("sourceThumb cannot be null");
            ConnectPoint = connectPoint;
            RelativeElement = relativeElement;
            SourceThumb = sourceThumb;
            Children.Add(content);
        }

        public InstanceThumb SourceThumb {
            get; private set;
        }
    }
}
