/*
 * Builds small WPF elements for display: text blocks, read-only text boxes, a bold heading stacked
 * over plain text, and tooltips attached to a parent element with a chosen show delay. It also
 * converts a System.Drawing bitmap into a WPF BitmapSource through a GDI bitmap handle. The
 * methods share no state and can be called in any order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.Drawing;
using System.Windows.Interop;

namespace MEFEditor.ExtensionPoints
{
  public static class DrawingRoutines {
    /// <summary>
    /// The text and arguments go through string.Format, so a placeholder without a matching
    /// argument throws FormatException before any control is made.
    /// </summary>
    public static TextBlock GetText(string formatedText, params object[] formatArgs) {
      return GetText(string.Format(formatedText, formatArgs));
    }

    public static TextBlock GetText(string text) {
      return new TextBlock(){
        Text = text,
      };
    }

    /// <summary>
    /// Bold heading stacked above plain text.
    /// </summary>
    public static StackPanel GetHeadingText(string heading, string text) {
      TextBlock headingCtrl=GetText(heading);
      headingCtrl.FontWeight=FontWeights.Bold;

      TextBlock textCtrl=GetText(text);

      return new StackPanel {
        Children =
          {
            headingCtrl,
            textCtrl,
          }
      };
    }

    /// <summary>
    /// Delay in milliseconds, passed to SetInitialShowDelay.
    /// </summary>
    public const int ToolTip_Quick=25;

    public static void SetToolTip(FrameworkElement content, int delay, FrameworkElement parent) {
      ToolTip tooltip=new ToolTip();
      tooltip.Content=content;

      parent.ToolTip=tooltip;
      // The delay is an attached property set on the parent that owns the tooltip, not on the
      // tooltip itself.
      ToolTipService.SetInitialShowDelay(parent, delay);
    }

    [System.Runtime.InteropServices.DllImport("gdi32.dll")]
    static extern bool DeleteObject(IntPtr hObject);

    /// <summary>
    /// The HBITMAP made by GetHbitmap is released once the BitmapSource holds a copy.
    /// </summary>
    public static BitmapSource Convert(System.Drawing.Bitmap source) {
      IntPtr hBitmap=source.GetHbitmap();
      // An empty rectangle and empty size options take the whole bitmap at its own size.
      BitmapSource bitmap=
    System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
            hBitmap,
            IntPtr.Zero,
            System.Windows.Int32Rect.Empty,
            System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
      DeleteObject(hBitmap);
      return bitmap;
    }

    public static TextBox GetTextBox(string text) {
      // A zero border and read-only mode make the box look like plain text that can still be
      // selected and copied.
      return new TextBox(){
        Text = text,
        BorderThickness = new Thickness(0),
        IsReadOnly=true,
      };
    }
  }
}
