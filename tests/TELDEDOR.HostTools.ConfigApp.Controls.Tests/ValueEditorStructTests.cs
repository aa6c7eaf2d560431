/*
 * Tests ValueEditorStruct, which picks the hosted editor from the struct type name. The generic
 * editor lays out one element editor per field and one per array element, and writes edits back
 * into the same dictionary given as Value. A plug-in claims PLUGIN_STRUCT, other names fall back
 * to the generic editor, and GPIO_ASSIGNMENTS_TABLE_T is unknown and hosts nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TELDEDOR.HostTools.Common.Controls.Tests;
using TELDEDOR.Hyd.ConfigurationTools;
using Xunit;

namespace TELDEDOR.HostTools.ConfigApp.Controls.Tests
{
  public class ValueEditorStructTests
  {
    [Fact]
    public void GenericEditorLaysOutFillsAndWritesBackTheFields()
    {
      // Each StructField takes its metadata, then the LSB offset and the bit width, as the Dump
      // test shows.
      var metadata = Build.Struct("settings", "MY_STRUCT",
        new StructField(Build.Metadata("u", SimpleElementTypes.Uint16, 0, 0xFFFF, "HEXADECIMAL"), 0, 16),
        new StructField(Build.Metadata("s", SimpleElementTypes.Int8, -128, 127, "SIGNED_DECIMAL"), 16, 8),
        new StructField(Build.Enum("e"), 24, 8),
        new StructField(Build.Metadata("n", SimpleElementTypes.StringUnicode, 0, 8, "UNICODE_STRING"), 32, 0),
        new StructField(Build.Metadata("arr", SimpleElementTypes.Uint8, 0, 255, "HEXADECIMAL", isArray: true, arrayMaxLength: 3), 32, 24));
      // The editor writes edits back into this dictionary, so later asserts read the same
      // instance.
      var values = new Dictionary<string, object>
      {
        { "u", (ushort)0x1234 }, { "s", (sbyte)-5 }, { "e", 2 }, { "n", "abc" }, { "arr", new object[] { (byte)1, (byte)2, (byte)3 } },
      };
      var editor = new ValueEditorStruct();
      using (Ui.Show(editor))
      {
        editor.Metadata = metadata;
        editor.Value = new KeyValuePair<string, object>("settings", values);
        var generic = Assert.IsType<StructEditorGeneric>(Build.Hosted(editor));
        var labels = Build.Find<Label>(generic).Select(label => label.Text).ToList();
        // Brace labels carrying the struct name open and close the layout, and each array element
        // gets an indexed label such as arr[2].
        Assert.Contains("{ // settings", labels);
        Assert.Contains("} // settings", labels);
        Assert.Contains(" // arr[2]", labels);

        // There are seven rows: u, s, e, n and three array elements, named "add_generic_edit" with
        // a 1-based row number.
        var editors = Enumerable.Range(1, 7).Select(row => (ElementEditorBase)generic.Controls["add_generic_edit" + row]).ToList();
        // Unsigned values come back as ulong and signed values as long, while the enum stays int
        // and the string is unchanged.
        Assert.Equal(new object[] { 0x1234UL, -5L, 2, "abc", 1UL, 2UL, 3UL }, editors.Select(e => e.Value));
        Assert.All(editors, e => Assert.True(e.Width >= Build.Find<Label>(e).Max(label => label.Right)));

        Build.Enter(Build.Find<TextBox>(editors[0]).Single(), "BEEF");
        // editors[5] is arr[1]; the new value replaces the raw byte with a KeyValuePair named
        // "arr" holding 0xAAUL.
        Build.Enter(Build.Find<TextBox>(editors[5]).Single(), "AA");
        Assert.True(editor.ValidateValue());
        Assert.Equal(0xBEEFUL, values["u"]);
        Assert.Equal(new KeyValuePair<string, object>("arr", 0xAAUL), ((object[])values["arr"])[1]);
      }
    }

    [Theory]
    [InlineData("PLUGIN_STRUCT", "PluginStructEditor")]
    [InlineData("ENHANCED_POWER_SETTING", "StructEditorGeneric")]
    [InlineData("OTHER_STRUCT", "StructEditorGeneric")]
    public void PlugInsEditTheStructTypeTheyClaim(string typeName, string editorType)
    {
      var editor = new ValueEditorStruct();
      using (Ui.Show(editor))
      {
        editor.Metadata = Build.Struct("s", typeName);
        Assert.True(editor.IsEditTypeKnown);
        Assert.Equal(editorType, Build.Hosted(editor).GetType().Name);
      }
    }

    [Fact]
    public void GpioAssignmentsAreNotSupported()
    {
      var editor = new ValueEditorStruct();
      using (Ui.Show(editor))
      {
        // This type name is not known, so no editor is hosted and Hosted returns null.
        editor.Metadata = Build.Struct("gpio", "GPIO_ASSIGNMENTS_TABLE_T");
        Assert.False(editor.IsEditTypeKnown);
        Assert.Null(Build.Hosted(editor));
      }
    }
  }
}
