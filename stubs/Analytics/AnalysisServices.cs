// Stand-in for the Google Analytics service: a plain stand-in that sends nothing anywhere.
namespace GoogleAnalysis.Shared
{
    public enum DataServicesPlatform
    {
        Evritra
    }

    public static class AnalysisServices
    {
        public static void Init(string trackingId, string appName, string version, DataServicesPlatform platform)
        {
        }

        public static void Start()
        {
        }

        public static void SendExceptionTrack(string description, bool isFatal)
        {
        }
    }
}
