/*
 * Drives HextextBox through the Ui helpers, using synthetic key messages, reflective mouse calls
 * and the built-in context menu. After each step it checks the bytes held by the
 * DynamicByteProvider. The tests cover overwriting and appending hex digits, typing in the text
 * region, deleting, copy and paste, click and keyboard selection, cutting through the menu,
 * pasting into 16-bit elements, insert mode with a length cap, and read-only mode. Click and Field
 * read private layout fields by name to aim mouse events at a given digit.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace TELDEDOR.HostTools.Common.Controls.Tests
{
  public class HextextBoxTests
  {
    /// <summary>
    /// The provider and text view are set before EndInit, the order every test here uses.
    /// </summary>
    private static HextextBox NewBox(DynamicByteProvider provider)
    {
      var box = new HextextBox { Size = new System.Drawing.Size(500, 150), TextViewVisible = true };
      box.DataProvider = provider;
      box.EndInit();
      return box;
    }

    [Fact]
    public void EditsReachTheProvider()
    {
      var provider = new DynamicByteProvider(new byte[] { 0x12, 0x34, 0x56 });
      int changes = 0;
      provider.Changed += (s, e) => changes++;
      var box = NewBox(provider);
      using (Ui.Show(box))
      {
        box.Focus();
        // Two hex digits overwrite both halves of the first byte: 0x12 becomes 0xAB.
        Ui.Type(box, "AB");
        Assert.Equal(new byte[] { 0xAB, 0x34, 0x56 }, provider.Data.ToArray());
        Assert.True(changes > 0);

        Ui.Key(box, Keys.End | Keys.Control);
        // At the end, a single digit appends a new byte with that digit as its high half: 0x70.
        Ui.Type(box, "7");
        Assert.Equal(new byte[] { 0xAB, 0x34, 0x56, 0x70 }, provider.Data.ToArray());

        // Tab moves the caret from the hex digits to the text column, where a typed character
        // becomes its byte.
        Ui.Key(box, Keys.Tab);
        Assert.Equal(EditRegion.Text, box.EditRegion);
        Ui.Key(box, Keys.End | Keys.Control);
        Ui.Type(box, "z");
        Assert.Equal(new byte[] { 0xAB, 0x34, 0x56, 0x70, (byte)'z' }, provider.Data.ToArray());

        // Back removes the 'z' just typed; Ctrl+Home and then Delete remove the first byte, 0xAB.
        Ui.Key(box, Keys.Back);
        Assert.Equal(4, provider.Length);
        Ui.Key(box, Keys.Home | Keys.Control);
        Ui.Key(box, Keys.Delete);
        Assert.Equal(new byte[] { 0x34, 0x56, 0x70 }, provider.Data.ToArray());

        Ui.Key(box, Keys.A | Keys.Control);
        Assert.Equal(3, box.SelectionLength);
        // All three bytes are copied and then pasted at the end, doubling the data.
        Ui.Key(box, Keys.C | Keys.Control);
        Ui.Key(box, Keys.End | Keys.Control);
        Ui.Key(box, Keys.V | Keys.Control);
        Assert.Equal(new byte[] { 0x34, 0x56, 0x70, 0x34, 0x56, 0x70 }, provider.Data.ToArray());
      }
    }

    private static T Field<T>(object owner, string name)
    {
      return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    /// <summary>
    /// Each byte takes three character cells, two digits and a space, so column 1, digit 1 is four
    /// cells in; the extra pixel lands inside the cell rather than on its edge.
    /// </summary>
    private static void Click(HextextBox box, MouseButtons button, int column, int row, int digit)
    {
      var hexView = Field<Rectangle>(box, "mHexViewRectangle");
      var cell = Field<Size>(box, "mFixedPitchCharSize");
      var e = new MouseEventArgs(button, 1, hexView.X + (column * 3 + digit) * cell.Width + 1, hexView.Y + row * cell.Height + 1, 0);
      Ui.Raise(box, "OnMouseDown", e);
      Ui.Raise(box, "OnMouseUp", e);
    }

    [Fact]
    public void ClicksKeysAndTheContextMenuMoveSelectAndCut()
    {
      // Bytes 0 to 31; the selection asserts below show rows of 16, so column 1 of row 1 is byte
      // 17.
      var provider = new DynamicByteProvider(Enumerable.Range(0, 32).Select(i => (byte)i).ToArray());
      var box = NewBox(provider);
      var empty = new HextextBox { Top = 160, Size = new Size(500, 150) };
      empty.EndInit();
      using (Ui.Show(box, empty))
      {
        // A box without a provider has nothing to edit, so a click leaves no edit region.
        Click(empty, MouseButtons.Left, 0, 0, 0);
        Assert.Equal(EditRegion.None, empty.EditRegion);

        Click(box, MouseButtons.Left, 1, 1, 1);
        Ui.Key(box, Keys.Right | Keys.Shift);
        Assert.Equal(17, box.SelectionStart);
        Assert.Equal(1, box.SelectionLength);

        Ui.Key(box, Keys.End);
        // End and then Shift+Home select the whole of row 1, bytes 16 to 31.
        Ui.Key(box, Keys.Home | Keys.Shift);
        Assert.Equal(16, box.SelectionStart);
        Assert.Equal(16, box.SelectionLength);

        // Empties the clipboard so the menu's enabled flags do not depend on what earlier tests
        // left there.
        Clipboard.Clear();
        Click(box, MouseButtons.Right, 0, 0, 0);
        var menu = Field<ContextMenuStrip>(box.BuiltInContextMenu, "mContextMenuStrip");
        Assert.True(menu.Visible);
        Assert.Equal(new[] { true, true, false, true }, menu.Items.OfType<ToolStripMenuItem>().Select(item => item.Enabled));
        menu.Items.OfType<ToolStripMenuItem>().First(item => item.Text == "Cut").PerformClick();
        // Cut removes row 1 and puts its bytes on the clipboard as upper-case hex pairs separated
        // by spaces.
        Assert.Equal(Enumerable.Range(0, 16).Select(i => (byte)i), provider.Data);
        Assert.Equal("10 11 12 13 14 15 16 17 18 19 1A 1B 1C 1D 1E 1F", Clipboard.GetText());
        menu.Close();
      }
    }

    [Fact]
    public void TextPastesIntoTheCaretElementOfWideElements()
    {
      var provider = new DynamicByteProvider(new byte[] { 1, 2, 3, 4, 5, 6 });
      var box = NewBox(provider);
      box.ElementFormat = ElementFormat.BE16;
      using (Ui.Show(box))
      {
        box.Focus();
        Ui.Key(box, Keys.Tab);
        Ui.Key(box, Keys.Right);
        Ui.Key(box, Keys.Right);
        Clipboard.SetText("AB");
        Ui.Key(box, Keys.V | Keys.Control);
        // With 16-bit elements, the pasted text goes in as two bytes at offset 2, before 3 and 4,
        // and the selection starts there.
        Assert.Equal(new byte[] { 1, 2, (byte)'A', (byte)'B', 3, 4, 5, 6 }, provider.Data.ToArray());
        Assert.Equal(2, box.SelectionStart);
      }
    }

    [Fact]
    public void InsertModeInsertsAndMaximumLengthCapsTheData()
    {
      var provider = new DynamicByteProvider(new byte[] { 0x11, 0x22 });
      var box = NewBox(provider);
      using (Ui.Show(box))
      {
        box.Focus();
        box.InsertModeActive = true;
        Ui.Type(box, "A");
        // Insert mode shifts by one digit: 11 22 reads as the digits 1 1 2 2, inserting A gives A
        // 1 1 2 2, and a 0 completes the last byte, giving A1 12 20.
        Assert.Equal(new byte[] { 0xA1, 0x12, 0x20 }, provider.Data.ToArray());

        // Three bytes is already the data's length, so neither the appended digit nor the text
        // character below is accepted.
        box.MaximumLength = 3;
        Ui.Key(box, Keys.End | Keys.Control);
        Ui.Type(box, "5");
        Ui.Key(box, Keys.Tab);
        Ui.Type(box, "x");
        Assert.Equal(new byte[] { 0xA1, 0x12, 0x20 }, provider.Data.ToArray());
      }
    }

    [Fact]
    public void ReadOnlyRefusesEdits()
    {
      var provider = new DynamicByteProvider(new byte[] { 0x11, 0x22 });
      var box = NewBox(provider);
      box.ReadOnly = true;
      using (Ui.Show(box))
      {
        box.Focus();
        Ui.Type(box, "FF");
        Ui.Key(box, Keys.Delete);
        Ui.Key(box, Keys.A | Keys.Control);
        Ui.Key(box, Keys.X | Keys.Control);
        Assert.Equal(new byte[] { 0x11, 0x22 }, provider.Data.ToArray());
        // Besides the bytes staying the same, the provider reports no recorded change.
        Assert.False(provider.HasChanges());
      }
    }
  }
}
