using System.Web;
using System.Web.Caching;

namespace DVK.SP2007
{
  /// <summary>
  /// Responsible for providing ASP.NET cache
  /// </summary>
  public class CacheProvider
  {
    /// <summary>
    /// Gets the cache.
    /// </summary>
    /// <returns></returns>
    public Cache GetCache()
    {
      // Returns the application-wide cache, which also works outside a request context.
      return HttpRuntime.Cache;
    }
  }
}
