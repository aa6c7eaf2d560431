using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TELDEDOR.HostTools.Common.EngineFrameworkClr;

namespace TELDEDOR.HostTools.Common.Util
{
  /// <summary>
  /// Finds the public, non-abstract classes deriving from T in the assemblies beside the
  /// application.
  /// </summary>
  public class ImplementorsOf<T>
  {
    /// <summary>
    /// Searches each assembly whose file matches fileWildcard in the application's folder. An
    /// assembly marked with an attribute of assemblyAttribute's type gives all its implementors;
    /// an unmarked one counts only when it holds exactly one.
    /// </summary>
    public IList<Type> Find(string fileWildcard, Attribute assemblyAttribute)
    {
      MessageHandler.DebugEntry();
      var result = new List<Type>();
      foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, fileWildcard))
      {
        Assembly assembly = Assembly.LoadFrom(file);
        List<Type> implementors = assembly.GetExportedTypes()
          .Where(type => type.IsClass && !type.IsAbstract && typeof(T).IsAssignableFrom(type))
          .ToList();
        if (assembly.IsDefined(assemblyAttribute.GetType(), false) || implementors.Count == 1)
        {
          MessageHandler.DebugEnhancedFormat("{0}: {1} implementors of {2}", file, implementors.Count, typeof(T).Name);
          result.AddRange(implementors);
        }
      }
      MessageHandler.DebugExit(result.Count);
      return result;
    }
  }
}
