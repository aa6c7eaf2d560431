using System;
using System.Reflection;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;

namespace TELDEDOR.HostTools.Common.Util
{
  /// <summary>
  /// Information about the running application.
  /// </summary>
  public static class AssemblyInfo
  {
    /// <summary>
    /// The AssemblyTitle of the application's entry assembly, else the assembly's name. Without an
    /// entry assembly (a host that is not a .NET program) it is the application domain's name.
    /// </summary>
    public static string Title()
    {
      MessageHandler.DebugEntry();
      string title = AppDomain.CurrentDomain.FriendlyName;
      Assembly entry = Assembly.GetEntryAssembly();
      if (entry != null)
      {
        var attribute = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(entry, typeof(AssemblyTitleAttribute));
        title = (attribute != null && attribute.Title.Length > 0) ? attribute.Title : entry.GetName().Name;
      }
      MessageHandler.DebugExit(title);
      return title;
    }
  }
}
