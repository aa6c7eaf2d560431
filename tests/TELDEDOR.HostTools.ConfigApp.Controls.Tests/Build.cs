/*
 * Builds Metadata objects for the editor tests and finds the controls that editors create inside
 * themselves. Metadata fills the long constructor with fixed values, and Enum and Struct start
 * from it and then attach details. Find walks the child controls, Hosted reads the one control
 * inside an editor's "controlContainer", and Enter types a value the way a user commits it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TELDEDOR.Hyd.ConfigurationTools;

namespace TELDEDOR.HostTools.ConfigApp.Controls.Tests
{
  /// <summary>
  /// Metadata as the configuration tools would hand it over, and lookups of hosted controls.
  /// </summary>
  internal static class Build
  {
    internal static Metadata Metadata(string name, SimpleElementTypes type, long min, long max, string format,
      MetadataTypes metadataType = MetadataTypes.None, bool isArray = false, int arrayMaxLength = 0)
    {
      // Every argument other than the parameters is fixed, so tests differ only in name, element
      // type, range, format and array shape.
      return new Metadata(1, 2, name, string.Empty, type, "RW", false, isArray, 1, arrayMaxLength,
        "A setting", min, max, metadataType, format, string.Empty, 3, string.Empty, string.Empty, 0);
    }

    internal static Metadata Enum(string name)
    {
      var metadata = Metadata(name, SimpleElementTypes.SimpleElementTypeEnum, 0, 2, string.Empty, MetadataTypes.Enum);
      // The three names map to 0, 1 and 2, which match the 0..2 range set just above; the enum
      // tests rely on this map.
      metadata.SetDetails(new MetadataDetails("COLOUR", new Dictionary<string, int> { { "red", 0 }, { "green", 1 }, { "blue", 2 } }, null));
      return metadata;
    }

    internal static Metadata Struct(string name, string typeName, params StructField[] fields)
    {
      var metadata = Metadata(name, SimpleElementTypes.SimpleElementTypeString, 0, 0, string.Empty, MetadataTypes.Struct);
      metadata.SetDetails(new MetadataDetails(typeName, null, fields.ToList()));
      return metadata;
    }

    internal static IEnumerable<T> Find<T>(Control parent) where T : Control
    {
      foreach (Control child in parent.Controls)
      {
        if (child is T) yield return (T)child;
        // The search recurses into every child, matched or not, so a match nested inside another
        // match is also returned, after its parent.
        foreach (var grandChild in Find<T>(child)) yield return grandChild;
      }
    }

    internal static Control Hosted(ValueEditorBase editor)
    {
      // SingleOrDefault gives null when the container is empty, which the GPIO test expects, and
      // throws if it holds more than one control.
      return editor.Controls["controlContainer"].Controls.Cast<Control>().SingleOrDefault();
    }

    internal static void Enter(TextBox edit, string text)
    {
      edit.Text = text;
      // The Enter key event comes after the text, and the tests expect exactly one ValueChanged
      // for each call.
      Common.Controls.Tests.Ui.Raise(edit, "OnKeyDown", new KeyEventArgs(Keys.Enter));
    }
  }
}
