/*
 * Paints each separator into a bitmap and counts the pixels that differ from its background. It
 * checks that a captioned HSeparator, an uncaptioned one before and after a font change, and a
 * VSeparator each draw something, and that removing the caption leaves fewer marked pixels.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace TELDEDOR.HostTools.Common.Controls.Tests
{
  public class SeparatorTests
  {
    private static int PaintedPixels(Control control)
    {
      int count = 0;
      using (var bitmap = new Bitmap(control.Width, control.Height))
      {
        control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
        for (int x = 0; x < bitmap.Width; x++)
          for (int y = 0; y < bitmap.Height; y++)
            if (bitmap.GetPixel(x, y).ToArgb() != control.BackColor.ToArgb()) count++;
      }
      return count;
    }

    [Fact]
    public void SeparatorsPaintTheirLineAndText()
    {
      var horizontal = new HSeparator("Settings") { Width = 200 };
      var vertical = new VSeparator { Left = 250, Height = 100 };
      var untitled = new HSeparator { Top = 50, Width = 200 };
      // Mono throws here on a null caption; inside Show it would only log and hang the form.
      untitled.CreateControl();
      using (Ui.Show(horizontal, vertical, untitled))
      {
        Assert.True(PaintedPixels(untitled) > 0);
        untitled.Font = new Font(untitled.Font.FontFamily, 14);
        // A 14-point font makes the uncaptioned separator grow taller than 16 pixels.
        Assert.True(untitled.Height > 16);
        Assert.True(PaintedPixels(untitled) > 0);
        int horizontalLine = PaintedPixels(horizontal);
        horizontal.Text = string.Empty;
        Assert.True(PaintedPixels(horizontal) > 0);
        // With the text cleared only the line remains, so fewer pixels differ than with the
        // caption.
        Assert.True(horizontalLine > PaintedPixels(horizontal));
        Assert.True(PaintedPixels(vertical) > 0);
      }
    }
  }
}
