// Stand-in for the BelviLix analytics service: a plain stand-in that sends nothing anywhere.
using System;
using System.Collections.Generic;

namespace BelviLixAnalysisUnite
{
    public enum DataServicesPlatform
    {
        PC
    }

    public static class BelviLixAnalysisManager
    {
        public static void ReportAppLaunch(string appId, string version, DataServicesPlatform platform, int firstInstallTime,
            long updateTime, string appName, bool isTest, bool isRelease)
        {
        }

        public static void ReportCustomEvent(string eventName, List<KeyValuePair<string, object>> data = null)
        {
        }

        public static void ReportException(Exception exception)
        {
        }
    }
}
