/*
 * Tests NumberUpDown's display and entry through its single inner TextBox, its validation failure
 * event and its spinner. It also checks NumberBox's range rules: FieldWidth sets the full range,
 * with a negative width meaning signed, and narrowing the range moves the value into it. Digit
 * grouping with Separator is checked for both display and entry.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TELDEDOR.HostTools.Common.Controls.Tests
{
  public class NumberUpDownTests
  {
    private static void Enter(NumberUpDown box, string text)
    {
      // Single throws unless there is exactly one TextBox; the Enter key then commits the text.
      var edit = box.Controls.OfType<TextBox>().Single();
      edit.Text = text;
      Ui.Raise(edit, "OnKeyDown", new KeyEventArgs(Keys.Enter));
    }

    private static void Click(UpDownSpinner spinner, bool up)
    {
      // y = 1 hits the spinner's up half, and two pixels above the bottom hits its down half.
      int y = up ? 1 : spinner.Height - 2;
      Ui.Raise(spinner, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 2, y, 0));
      Ui.Raise(spinner, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 2, y, 0));
    }

    [Fact]
    public void ShowsTypesAndSpinsTheValue()
    {
      var box = new NumberUpDown { FieldWidth = 16, Radix = Radix.Hexadecimal, LeadingZeros = true, Increment = 0x10 };
      box.Maximum = 0x1000;
      box.Value = 0x1F;
      int changes = 0;
      NumberValidationFailureEventArgs failure = null;
      box.ValueChanged += (s, e) => changes++;
      box.NumberValidationFailure += (s, e) => failure = e;
      using (Ui.Show(box))
      {
        var edit = box.Controls.OfType<TextBox>().Single();
        Assert.Equal("001F", edit.Text);

        Enter(box, "abc");
        // Lower-case digits are accepted and shown upper-case with the leading zero back: "0ABC".
        Assert.Equal(0xABC, box.Value);
        Assert.Equal("0ABC", edit.Text);
        Assert.Equal(1, changes);

        // 0x2000 exceeds Maximum 0x1000, so the failure event carries both numbers while the value
        // and text keep 0xABC.
        Enter(box, "2000");
        Assert.Equal(0x2000, failure.Value);
        Assert.Equal(0x1000, failure.Maximum);
        Assert.Equal(0xABC, box.Value);
        Assert.Equal("0ABC", edit.Text);

        var spinner = box.Controls.OfType<UpDownSpinner>().Single();
        // With Increment 0x10, 0xABC goes up to 0xACC and then down twice to 0xAAC.
        Click(spinner, true);
        Assert.Equal(0xACC, box.Value);
        Click(spinner, false);
        Click(spinner, false);
        Assert.Equal(0xAAC, box.Value);

        box.Value = 0xFF8;
        // 0xFF8 + 0x10 = 0x1008 would pass 0x1000, so the value stays 0xFF8 rather than being
        // clamped.
        Click(spinner, true);
        Assert.Equal(0xFF8, box.Value);

        box.ReadOnly = true;
        Assert.False(spinner.Enabled);
      }
    }

    [Theory]
    [InlineData(-16, "-32768", "32767")]
    [InlineData(16, "0", "65535")]
    [InlineData(64, "0", "18446744073709551615")]
    public void FieldWidthSetsTheFullRange(int fieldWidth, string minimum, string maximum)
    {
      // The 5 and 6 set first are replaced, so FieldWidth sets both limits.
      var box = new NumberBox { Minimum = 5, Maximum = 6 };
      box.FieldWidth = fieldWidth;
      Assert.Equal(decimal.Parse(minimum), box.Minimum);
      Assert.Equal(decimal.Parse(maximum), box.Maximum);
    }

    [Fact]
    public void NarrowingTheRangeMovesTheValueIntoIt()
    {
      var box = new NumberBox { FieldWidth = -16, Value = -100 };
      box.Minimum = -10;
      Assert.Equal(-10, box.Value);
      // 40000 is past 32767, the top of a signed 16-bit field, so it is refused.
      box.Value = 40000;
      Assert.Equal(-10, box.Value);
    }

    [Fact]
    public void TextGroupsDigitsWithTheSeparatorAndReadsThemBack()
    {
      var box = new NumberUpDown { FieldWidth = 32, Separator = '_', Radix = Radix.Binary, Value = 5 };
      var edit = box.Controls.OfType<TextBox>().Single();
      Assert.Equal("101", edit.Text);
      box.LeadingZeros = true;
      Assert.Equal("0000_0000_0000_0000_0000_0000_0000_0101", edit.Text);
      box.Radix = Radix.Decimal;
      box.Value = 1234567;
      // With FieldWidth 32, decimal leading zeros pad to ten digits, the length of 4294967295,
      // grouped in threes.
      Assert.Equal("0_001_234_567", edit.Text);
      Enter(box, "4_294_967_295");
      Assert.Equal(4294967295m, box.Value);
      // A non-digit makes the entry fail, and the value stays.
      Enter(box, "12x");
      Assert.Equal(4294967295m, box.Value);
    }
  }
}
