// Stand-in for the engine framework (TELDEDOR.HostTools.Common.EngineFrameworkClr), which is not
// available here. No engine runs, so no error is ever recorded.
namespace TELDEDOR.HostTools.Common.EngineFrameworkClr
{
  public static class Framework
  {
    /// <summary>
    /// Leaves errorInformation as it is: there is no last error to report.
    /// </summary>
    public static void GetLastError(ref string errorInformation)
    {
    }
  }
}
