using System.Drawing;
using System.Windows.Forms;
using TELDEDOR.HostTools.ConfigApp.Controls;
using TELDEDOR.Hyd.ConfigurationTools;

[assembly: StructEditorAssembly]

namespace TELDEDOR.ConfigApp.TestStructEditors
{
  /// <summary>
  /// A struct editor plug-in that shows nothing; its type is what the tests look for.
  /// </summary>
  public class PluginStructEditor : StructEditorBase
  {
    public override string EditorFor => "PLUGIN_STRUCT";
    public override Control EditControl => null;
    protected override Size EditControlInternalSize => Size.Empty;
    public override string AdditionalInformation => string.Empty;
    protected override bool ValidateValue() => true;
    protected override bool SetValue() => true;
    protected override bool ParseMetadata(Metadata metadata) => true;
    protected override bool ActivateEditor() => true;
  }

  /// <summary>
  /// Claims ENHANCED_POWER_SETTING, which always gets the generic editor.
  /// </summary>
  public class PowerSettingStructEditor : PluginStructEditor
  {
    public override string EditorFor => "ENHANCED_POWER_SETTING";
  }
}
