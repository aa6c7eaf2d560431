/*
 * Tests ValueEditorSimple, which hosts a different control depending on the element type and
 * format. Hex and decimal numbers shown here use a TextBox, and hex adds a visible "0x" label.
 * Octet strings and MAC addresses use a HextextBox, unicode strings a RichTextBox, and an
 * unsigned-decimal byte a NumberUpDown. Each test sets Metadata before Value, checks the shown
 * text and the value written back, then checks the validation messages.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TELDEDOR.HostTools.Common.Controls;
using TELDEDOR.HostTools.Common.Controls.Tests;
using TELDEDOR.Hyd.ConfigurationTools;
using Xunit;

namespace TELDEDOR.HostTools.ConfigApp.Controls.Tests
{
  public class ValueEditorSimpleTests
  {
    private static KeyValuePair<string, object> Value(object value)
    {
      return new KeyValuePair<string, object>("setting", value);
    }

    [Fact]
    public void ShowsEditsAndValidatesAnUnsignedHexValue()
    {
      var editor = new ValueEditorSimple();
      using (Ui.Show(editor))
      {
        editor.Metadata = Build.Metadata("level", SimpleElementTypes.SimpleElementTypeUShort, 0, 0x7FF, "HEXADECIMAL");
        editor.Value = Value((ushort)0x1F);
        var edit = Build.Find<TextBox>(editor).Single();
        // A ushort 0x1F is shown as four hex digits, "001F".
        Assert.Equal("001F", edit.Text);
        Assert.Contains(Build.Find<Label>(editor), label => label.Text == "0x" && label.Visible);
        Assert.True(editor.ValidateValue());

        int changes = 0;
        editor.ValueChanged += (s, e) => changes++;
        // Lower-case "2a" is read as hex 0x2A and stored as a ulong, with one ValueChanged.
        Build.Enter(edit, "2a");
        Assert.Equal(1, changes);
        Assert.Equal(new KeyValuePair<string, object>("level", 0x2AUL), editor.Value);

        editor.Value = Value(0x800);
        Assert.False(editor.ValidateValue());
        // 0x800 is 2048 and the maximum 0x7FF is 2047, so two messages appear, each ending in a
        // carriage return.
        Assert.Equal("2048 is an invalid value\r2048 is > maximum value (2047).\r", editor.ValidationErrors);

        editor.Metadata = Build.Metadata("byte", SimpleElementTypes.Uint8, 0, 0xFF, "HEXADECIMAL");
        // The value may come wrapped in an object array holding a key/value pair, and -1 in a
        // Uint8 shows as "FF", its low byte.
        editor.Value = Value(new object[] { new KeyValuePair<string, object>("byte", -1) });
        Assert.Equal("FF", Build.Find<TextBox>(editor).Single().Text);
      }
    }

    [Theory]
    [InlineData(SimpleElementTypes.SimpleElementTypeUShort, "UNSIGNED_DECIMAL", 0L, 65535L, 1234, "1234")]
    [InlineData(SimpleElementTypes.SimpleElementTypeShort, "SIGNED_DECIMAL", -200L, 200L, -100, "-100")]
    public void ShowsDecimalNumbers(SimpleElementTypes type, string format, long min, long max, int value, string text)
    {
      var editor = new ValueEditorSimple();
      using (Ui.Show(editor))
      {
        editor.Metadata = Build.Metadata("n", type, min, max, format);
        editor.Value = Value(value);
        Assert.Equal(text, Build.Find<TextBox>(editor).Single().Text);
        Assert.DoesNotContain(Build.Find<Label>(editor), label => label.Text == "0x" && label.Visible);
        Assert.True(editor.ValidateValue());

        // max + 1 arrives as a long, for example 65536 for the unsigned case, and is rejected
        // against the maximum.
        editor.Value = Value(max + 1);
        Assert.False(editor.ValidateValue());
        Assert.Contains("is > maximum value", editor.ValidationErrors);
      }
    }

    /// <summary>
    /// OCTET_STRING, a null format and an unknown format all get the hex box with its text view for
    /// a string element.
    /// </summary>
    [Theory]
    [InlineData("OCTET_STRING")]
    [InlineData(null)]
    [InlineData("SOMETHING_ELSE")]
    public void OctetStringsGetTheHexAndTextBox(string format)
    {
      var editor = new ValueEditorSimple();
      using (Ui.Show(editor))
      {
        editor.Metadata = Build.Metadata("bytes", SimpleElementTypes.SimpleElementTypeString, 1, 4, format);
        editor.Value = Value(new byte[] { 0x41, 0x42 });
        var box = Build.Find<HextextBox>(editor).Single();
        Assert.True(box.TextViewVisible);
        Assert.Equal(new byte[] { 0x41, 0x42 }, box.DataProvider.Data);

        box.Focus();
        // Typing "7" at the start replaces the first byte's high digit, so 0x41 becomes 0x71, and
        // the value updates without Enter.
        Ui.Type(box, "7");
        Assert.Equal(new byte[] { 0x71, 0x42 }, (byte[])editor.Value.Value);

        // For strings, the metadata maximum of 4 acts as a length limit, so five bytes fail.
        editor.Value = Value(new byte[5]);
        Assert.False(editor.ValidateValue());
        Assert.Equal("Octet string is > maximum length (4).\r", editor.ValidationErrors);
      }
    }

    [Fact]
    public void MacAddressesGetSixBytesWithColons()
    {
      var editor = new ValueEditorSimple();
      using (Ui.Show(editor))
      {
        // Min and max are both 6, which gives a six-byte box with ":" separators and no text view.
        editor.Metadata = Build.Metadata("mac", SimpleElementTypes.SimpleElementTypeString, 6, 6, "MAC_ADDR");
        editor.Value = Value(new byte[] { 0, 1, 2, 3, 4, 5 });
        var box = Build.Find<HextextBox>(editor).Single();
        Assert.Equal(":", box.ElementSeparator);
        Assert.Equal(6, box.MaximumLength);
        Assert.False(box.TextViewVisible);
        Assert.True(editor.ValidateValue());
      }
    }

    [Fact]
    public void UnicodeStringsGetTheTextBox()
    {
      var editor = new ValueEditorSimple();
      using (Ui.Show(editor))
      {
        editor.Metadata = Build.Metadata("name", SimpleElementTypes.SimpleElementTypeString, 0, 5, "UNICODE_STRING");
        editor.Value = Value("abc");
        var text = Build.Find<RichTextBox>(editor).Single();
        Assert.Equal("abc", text.Text);
        // A text change reaches Value directly, and six characters exceed the maximum of 5.
        text.Text = "abcdef";
        Assert.Equal("abcdef", editor.Value.Value);
        Assert.False(editor.ValidateValue());
        Assert.Equal("Unicode string is > maximum length (5).\r", editor.ValidationErrors);
      }
    }

    [Fact]
    public void ReadOnlyAndValueNameActOnTheHostedEditor()
    {
      var editor = new ValueEditorSimple();
      using (Ui.Show(editor))
      {
        editor.Metadata = Build.Metadata("level", SimpleElementTypes.SimpleElementTypeUChar, 0, 255, "UNSIGNED_DECIMAL");
        var hosted = Build.Hosted(editor);
        var required = editor.RequiredSize;
        // With no value name set, the required size is the hosted control plus the margin.
        Assert.Equal(required, hosted.Size + editor.Margin.Size);

        editor.ValueName = "Level:";
        Assert.Contains(Build.Find<Label>(editor), label => label.Text == "Level:");
        // Setting a value name adds a label, widens the required size, and resizes the editor to
        // match.
        Assert.True(editor.RequiredSize.Width > required.Width);
        Assert.Equal(editor.RequiredSize, editor.Size);

        editor.ReadOnly = true;
        // An unsigned-decimal byte is hosted in a NumberUpDown, and ReadOnly disables it.
        Assert.False(Build.Find<NumberUpDown>(editor).Single().Enabled);
      }
    }

    [Fact]
    public void MissingMetadataShowsAnError()
    {
      var editor = new ValueEditorSimple();
      using (Ui.Show(editor))
      {
        editor.Metadata = null;
        // The error is attached to a private hook control, so reflection reads the private fields
        // by name; renaming either field breaks this test.
        var flags = BindingFlags.Instance | BindingFlags.NonPublic;
        var errors = (ErrorProvider)typeof(ValueEditorBase).GetField("errorProvider1", flags).GetValue(editor);
        var hook = (Control)typeof(ValueEditorBase).GetField("labelErrorProviderHook", flags).GetValue(editor);
        Assert.Equal("No metadata provided.", errors.GetError(hook));
        Assert.False(editor.ValidateValue());
      }
    }
  }
}
