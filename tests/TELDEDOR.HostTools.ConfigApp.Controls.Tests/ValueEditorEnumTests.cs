/*
 * Tests ValueEditorEnum. It shows the enum names from the metadata details in a ComboBox, maps a
 * chosen name to its number, and fails validation for a number that has no name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TELDEDOR.HostTools.Common.Controls.Tests;
using Xunit;

namespace TELDEDOR.HostTools.ConfigApp.Controls.Tests
{
  public class ValueEditorEnumTests
  {
    [Fact]
    public void ChoosingANameSetsItsNumber()
    {
      var editor = new ValueEditorEnum();
      using (Ui.Show(editor))
      {
        editor.Metadata = Build.Enum("colour");
        // Value 1 selects "green" through the red=0, green=1, blue=2 map in Build.Enum.
        editor.Value = new KeyValuePair<string, object>("colour", 1);
        var list = Build.Find<ComboBox>(editor).Single();
        Assert.Equal(new[] { "red", "green", "blue" }, list.Items.Cast<string>());
        Assert.Equal("green", list.SelectedItem);
        Assert.True(editor.ValidateValue());

        int changes = 0;
        editor.ValueChanged += (s, e) => changes++;
        // Choosing index 2 raises one ValueChanged and stores the number 2, not the name.
        list.SelectedIndex = 2;
        Assert.Equal(1, changes);
        Assert.Equal(2, editor.Value.Value);

        // No name maps to 7, so the selection clears and validation reports one line ending in a
        // carriage return.
        editor.Value = new KeyValuePair<string, object>("colour", 7);
        Assert.Null(list.SelectedItem);
        Assert.False(editor.ValidateValue());
        Assert.Equal("7 is an invalid value\r", editor.ValidationErrors);
      }
    }
  }
}
