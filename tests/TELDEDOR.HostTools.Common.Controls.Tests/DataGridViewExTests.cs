/*
 * Checks DataGridViewEx's merged header captions. Giving columns a caption adds a band to the
 * header height, and a caption shared by neighbouring columns is drawn across them. MergeHeaders
 * keeps one entry per column as columns are added and removed, Scroll still fires, and emptying
 * every caption restores the height. Ink checks the drawing by counting dark pixels.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace TELDEDOR.HostTools.Common.Controls.Tests
{
  public class DataGridViewExTests
  {
    /// <summary>
    /// Dark pixels in the upper right quarter of a column header: the caption centred over
    /// columns A and B reaches there, a column's own left-aligned header text does not.
    /// </summary>
    private static int Ink(Bitmap bitmap, Rectangle header)
    {
      int count = 0;
      // Starts at the header's middle and stops two pixels short of its right edge, scanning only
      // the upper half.
      for (int x = header.X + header.Width / 2; x < header.Right - 2; x++)
        for (int y = header.Y; y < header.Y + header.Height / 2; y++)
          if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f) count++;
      return count;
    }

    [Fact]
    public void MergedCaptionsAddAHeaderBandFollowTheirColumnsAndClearingRemovesIt()
    {
      var grid = new DataGridViewEx { Size = new Size(400, 200) };
      grid.EndInit();
      grid.Columns.Add("a", "A");
      grid.Columns.Add("b", "B");
      grid.Columns.Add("c", "C");
      using (Ui.Show(grid))
      {
        Assert.Equal(3, grid.MergeHeaders.Count);
        int height = grid.ColumnHeadersHeight;

        grid.MergeHeaders[0] = "Caption";
        grid.MergeHeaders[1] = "Caption";
        // The band is three quarters of the plain height, rounded down: a 20-pixel header grows to
        // 35.
        Assert.Equal(height + height * 3 / 4, grid.ColumnHeadersHeight);
        using (var bitmap = new Bitmap(grid.Width, grid.Height))
        {
          grid.DrawToBitmap(bitmap, new Rectangle(Point.Empty, grid.Size));
          Assert.True(Ink(bitmap, grid.GetCellDisplayRectangle(0, -1, false)) > 0);
          // Column C has no caption, so its upper right stays free of ink.
          Assert.Equal(0, Ink(bitmap, grid.GetCellDisplayRectangle(2, -1, false)));
        }

        grid.Columns.Add("d", "D");
        Assert.Equal(4, grid.MergeHeaders.Count);
        grid.MergeHeaders[3] = "Tail";
        grid.Columns.RemoveAt(0);
        // Removing column A shifts the entries left: B's "Caption", C's empty entry and D's
        // "Tail".
        Assert.Equal(new[] { "Caption", string.Empty, "Tail" }, grid.MergeHeaders);
        using (var bitmap = new Bitmap(grid.Width, grid.Height))
          grid.DrawToBitmap(bitmap, new Rectangle(Point.Empty, grid.Size));

        int scrolls = 0;
        grid.Scroll += (s, e) => scrolls++;
        Ui.Raise(grid, "OnScroll", new ScrollEventArgs(ScrollEventType.SmallIncrement, 1));
        Assert.Equal(1, scrolls);

        grid.MergeHeaders[0] = string.Empty;
        grid.MergeHeaders[2] = string.Empty;
        // Entries 0 and 2 were the only captions left, so the band goes only once both are empty.
        Assert.Equal(height, grid.ColumnHeadersHeight);
      }
    }
  }
}
