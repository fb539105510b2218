// Stand-in for Analytic.Core, an analytics service that no registry here serves. It sends nothing.

namespace Analytic.Core
{
    public static class AnalyticStart
    {
        /// <summary>
        /// Would report that the program has started; the stand-in does nothing.
        /// </summary>
        public static void Start(string appId, string appName, string version, string channel, string eventName, string page, string host)
        {
        }
    }
}
