/*
 * Tests MetadataHelpers and the designer's type substitution. Dump writes the metadata tree
 * through Trace, and a listener collects each line it writes so the test can check indentation by
 * index. The other tests check the display-name fallback, the default framework error text, and
 * that TypeDescriptor builds nested concrete classes for abstract editor bases.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using TELDEDOR.Hyd.ConfigurationTools;
using Xunit;

namespace TELDEDOR.HostTools.ConfigApp.Controls.Tests
{
  public class MetadataHelpersTests
  {
    /// <summary>
    /// Keeps only WriteLine output and drops lines starting with "Entry " or "Exit ", so the
    /// indexes below count dump lines only.
    /// </summary>
    private class Lines : TraceListener
    {
      public readonly List<string> Written = new List<string>();
      public override void Write(string message) { }
      public override void WriteLine(string message)
      {
        if (!message.StartsWith("Entry ") && !message.StartsWith("Exit ")) Written.Add(message);
      }
    }

    [Fact]
    public void DumpIndentsEachLevelOfTheMetadataTree()
    {
      var field = Build.Metadata("u", SimpleElementTypes.Uint16, 0, 9, "HEXADECIMAL");
      var metadata = Build.Struct("settings", "MY_STRUCT", new StructField(field, 4, 16));
      // One table index with range 0..3 and one enum key produces the table-index block checked
      // below.
      metadata.TableIndexes.Add(new TableIndex(0, 3, new Dictionary<string, uint> { { "first", 0 } }));
      var lines = new Lines();
      // The listener is global to Trace, so it is removed in finally; otherwise a failing Dump
      // would leave it attached for later tests.
      Trace.Listeners.Add(lines);
      try
      {
        MetadataHelpers.Dump(metadata);
      }
      finally
      {
        Trace.Listeners.Remove(lines);
      }
      Assert.Equal("settings", lines.Written[0]);
      Assert.Equal(" MetadataType=Struct", lines.Written[2]);
      // Each nested level adds one space: the table index sits at two spaces and its enum entry at
      // three, and the struct field (LSB 4, width 16) is followed by the field's own metadata "u"
      // at two spaces with its Label at three.
      Assert.Equal(new[] { "  Num Table indexes=1", "  Min=0, Max=3", "   Num Enums=1", "   Enum key=first, value=0",
        "  No Enums", "  Num Struct Fields=1", "  LSB=4, Width=16", "  u", "   Label=" }, lines.Written.GetRange(14, 9));
      Assert.Contains("   Max=9", lines.Written);
      // The field's metadata never had SetDetails called, so it prints "No details"; only the
      // struct carries details.
      Assert.Contains("   No details", lines.Written);
      // The dump ends with the Units line and then an empty line.
      Assert.Equal(" Units=", lines.Written[lines.Written.Count - 2]);
      Assert.Equal(string.Empty, lines.Written[lines.Written.Count - 1]);
    }

    [Fact]
    public void DisplayNameAndLastFrameworkError()
    {
      // The second string argument is "Level" here, while Build.Metadata passes an empty string
      // there, and DisplayName returns "u" for that case.
      var labelled = new Metadata(1, 2, "level", "Level", SimpleElementTypes.Uint8, "RW", false, false, 0, 0,
        string.Empty, 0, 1, MetadataTypes.None, "HEXADECIMAL", string.Empty, 3, string.Empty, string.Empty, 0);
      Assert.Equal("Level", MetadataHelpers.DisplayName(labelled));
      Assert.Equal("u", MetadataHelpers.DisplayName(Build.Metadata("u", SimpleElementTypes.Uint8, 0, 1, "HEXADECIMAL")));
      Assert.Equal("No error information provided", MetadataHelpers.LastFrameworkError);
    }

    [Fact]
    public void DesignerCreatesTheNestedConcreteClassOfAnAbstractEditor()
    {
      // Asking for the abstract ValueEditorBase yields an instance of a class named
      // ConcreteValueEditorBase. Concrete types such as ValueEditorSimple and
      // ElementEditorStringOctet come back unchanged.
      var created = TypeDescriptor.CreateInstance(null, typeof(ValueEditorBase), null, null);
      Assert.Equal("ConcreteValueEditorBase", created.GetType().Name);
      Assert.IsAssignableFrom<ValueEditorBase>(created);
      Assert.Equal("ConcreteStructEditorBase", TypeDescriptor.GetReflectionType(typeof(StructEditorBase)).Name);
      Assert.IsType<ValueEditorSimple>(TypeDescriptor.CreateInstance(null, typeof(ValueEditorSimple), null, null));
      Assert.Equal(typeof(ElementEditorStringOctet), TypeDescriptor.GetReflectionType(typeof(ElementEditorStringOctet)));
      Assert.IsAssignableFrom<ElementEditorString>(TypeDescriptor.CreateInstance(null, typeof(ElementEditorString), null, null));
    }
  }
}
