// Stand-in for the engine framework's logging (TELDEDOR.HostTools.Common.EngineFrameworkClr),
// which is not available here. Each call writes one line to System.Diagnostics.Trace; entry and
// exit lines name the calling member.
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace TELDEDOR.HostTools.Common.EngineFrameworkClr
{
  public static class MessageHandler
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DebugEntry()
    {
      Trace.WriteLine("Entry " + Caller());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DebugExit()
    {
      Trace.WriteLine("Exit " + Caller());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void DebugExit(object result)
    {
      Trace.WriteLine("Exit " + Caller() + " = " + result);
    }

    public static void DebugEnhanced(string text)
    {
      Trace.WriteLine(text);
    }

    public static void DebugEnhancedFormat(string format, params object[] args)
    {
      Trace.WriteLine(string.Format(format, args));
    }

    public static void DebugBasicFormat(string format, params object[] args)
    {
      Trace.WriteLine(string.Format(format, args));
    }

    public static void StatusErrorFormat(string format, params object[] args)
    {
      Trace.WriteLine("Error: " + string.Format(format, args));
    }

    /// <summary>
    /// Frame 0 is this method and frame 1 the DebugEntry or DebugExit that called it.
    /// </summary>
    private static string Caller()
    {
      var method = new StackFrame(2, false).GetMethod();
      return method == null ? "?" : method.DeclaringType.Name + "." + method.Name;
    }
  }
}
