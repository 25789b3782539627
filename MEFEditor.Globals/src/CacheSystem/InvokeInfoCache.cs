/*
 * Keeps one process-wide dictionary that maps an invoke info to its converted form, filled by
 * SetConversion and emptied by Clear. A lookup returns null and drops the entry as soon as any
 * dependency of the source reports itself invalid.
 */
using MEFEditor.ExtensionPoints;
using System.Collections.Generic;

namespace MEFEditor.Globals.CacheSystem
{
  internal static class InvokeInfoCache
  {
    private static Dictionary<IInvokeInfo, IInvokeInfo> _conversions = new Dictionary<IInvokeInfo, IInvokeInfo>();

    /// <summary>
    /// returns null if converion is outdated
    /// </summary>
    public static IInvokeInfo ConvertInvokeInfo(IInvokeInfo sourceInvokeInfo)
    {
      IInvokeInfo ret;
      // A missing entry and a stale one both return null, so callers cannot tell them apart.
      if (!_conversions.TryGetValue(sourceInvokeInfo, out ret))
        return null;

      var dependencies = sourceInvokeInfo.Dependencies;
      // A null dependency list means nothing can invalidate the entry.
      if (dependencies != null)
      {
        foreach (var dependence in dependencies)
        {
          if (!dependence.IsValid)
          {
            _conversions.Remove(sourceInvokeInfo);
            return null;
          }
        }
      }

      return ret;
    }

    public static void Clear()
    {
      _conversions.Clear();
    }

    public static void SetConversion(IInvokeInfo invokeInfo, IInvokeInfo convertedInvokeInfo)
    {
      _conversions[invokeInfo] = convertedInvokeInfo;
    }
  }
}
