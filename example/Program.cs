/*
 * Builds one form showing a sample of each library control, then runs it until the form closes.
 * Setting fills the long Metadata constructor so that only the name, element type, range, format
 * and metadata kind vary, and Colour adds enum details to such a setting. The struct editor and
 * the enum editor each get their own Colour metadata object. Every editor receives its Metadata
 * before its Value.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using TELDEDOR.HostTools.Common.Controls;
using TELDEDOR.HostTools.ConfigApp.Controls;
using TELDEDOR.Hyd.ConfigurationTools;

namespace TELDEDOR.Example
{
  /// <summary>
  /// One form hosting the library's controls, each built from sample data.
  /// </summary>
  internal static class Program
  {
    private static Metadata Setting(string name, SimpleElementTypes type, long min, long max, string format, MetadataTypes metadataType)
    {
      // Arguments in order: ids 1 and 1, the name, an empty label, the type, access "RW", not
      // internal, not an array with lengths 0, an empty description, the range, the metadata kind,
      // the format, an empty internal description, id 1, empty source and units, and no table
      // indexes.
      return new Metadata(1, 1, name, string.Empty, type, "RW", false, false, 0, 0, string.Empty,
        min, max, metadataType, format, string.Empty, 1, string.Empty, string.Empty, 0);
    }

    private static Metadata Colour()
    {
      var colour = Setting("colour", SimpleElementTypes.SimpleElementTypeEnum, 0, 2, string.Empty, MetadataTypes.Enum);
      // The 0 to 2 range given to Setting matches the three numbers; struct fields stay null for
      // an enum.
      colour.SetDetails(new MetadataDetails("COLOUR", new Dictionary<string, int> { { "red", 0 }, { "green", 1 }, { "blue", 2 } }, null));
      return colour;
    }

    /// <summary>
    /// Windows Forms runs its UI on a single-threaded apartment thread, which the clipboard and
    /// drag-and-drop need.
    /// </summary>
    [STAThread]
    private static void Main()
    {
      var form = new Form { Text = "TELDEDOR controls", ClientSize = new Size(1000, 560) };

      var hex = new HextextBox { Location = new Point(10, 10), Size = new Size(560, 90), TextViewVisible = true };
      // The printable text is followed by bytes 0, 1 and 2.
      hex.DataProvider = new DynamicByteProvider(Encoding.ASCII.GetBytes("Hello, hex and text view!\0\x01\x02"));
      hex.EndInit();

      var numbers = new HSeparator("Number spin box") { Location = new Point(10, 110), Width = 560 };
      // A 16-bit field in hexadecimal with leading zeros shows 0x1234 as four digits, "1234".
      var number = new NumberUpDown { Location = new Point(10, 135), Width = 80, FieldWidth = 16, Radix = Radix.Hexadecimal, LeadingZeros = true, Value = 0x1234 };
      var side = new VSeparator { Location = new Point(585, 10), Height = 540 };

      var grid = new DataGridViewEx { Location = new Point(10, 170), Size = new Size(560, 140) };
      grid.EndInit();
      grid.Columns.Add("name", "Setting");
      grid.Columns.Add("min", "Min");
      grid.Columns.Add("max", "Max");
      grid.Columns.Add("unit", "Unit");
      // Min and Max share the caption "Range", which is drawn across both; captions are set after
      // the columns exist because MergeHeaders has one entry per column.
      grid.MergeHeaders[1] = "Range";
      grid.MergeHeaders[2] = "Range";
      grid.Rows.Add("level", "0", "2047", "mV");
      grid.Rows.Add("offset", "-128", "127", "ms");

      var simple = new ValueEditorSimple { Location = new Point(600, 10) };
      // 0xFF lies inside the 0 to 0x7FF range; the value is a name and value pair whose name
      // matches ValueName.
      simple.Metadata = Setting("level", SimpleElementTypes.SimpleElementTypeUShort, 0, 0x7FF, "HEXADECIMAL", MetadataTypes.None);
      simple.Value = new KeyValuePair<string, object>("level", (ushort)0xFF);
      simple.ValueName = "level";

      var settings = Setting("settings", SimpleElementTypes.SimpleElementTypeString, 0, 0, string.Empty, MetadataTypes.Struct);
      // The fields pack into 32 bits: gain in bits 0 to 15, offset in 16 to 23, colour in 24 to
      // 31.
      settings.SetDetails(new MetadataDetails("SAMPLE_SETTINGS", null, new List<StructField>
      {
        new StructField(Setting("gain", SimpleElementTypes.Uint16, 0, 0xFFFF, "HEXADECIMAL", MetadataTypes.None), 0, 16),
        new StructField(Setting("offset", SimpleElementTypes.Int8, -128, 127, "SIGNED_DECIMAL", MetadataTypes.None), 16, 8),
        new StructField(Colour(), 24, 8),
      }));
      var structure = new ValueEditorStruct { Location = new Point(600, 60), Size = new Size(390, 170) };
      structure.Metadata = settings;
      // Values are keyed by field name; -5 lies in offset's -128 to 127 range and colour 2 is
      // "blue".
      structure.Value = new KeyValuePair<string, object>("settings",
        new Dictionary<string, object> { { "gain", (ushort)0x1000 }, { "offset", -5 }, { "colour", 2 } });

      var colourEditor = new ValueEditorEnum { Location = new Point(600, 250) };
      colourEditor.Metadata = Colour();
      // 1 is "green" in Colour's enums.
      colourEditor.Value = new KeyValuePair<string, object>("colour", 1);
      colourEditor.ValueName = "colour";

      form.Controls.AddRange(new Control[] { hex, numbers, number, side, grid, simple, structure, colourEditor });
      // Blocks until the form is closed.
      Application.Run(form);
    }
  }
}
