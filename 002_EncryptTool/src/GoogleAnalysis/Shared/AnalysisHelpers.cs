/*
 * Helpers for analytics data: an enum extension that returns a member's Description attribute
 * text, and a MAC address lookup through WMI.
 */
using System;
using System.Management;
using System.ComponentModel;

namespace GoogleAnalysis.Shared
{
    static class AnalysisHelpers
    {
        /// <summary>
        /// Looks up the field named by the value's ToString, and returns the plain name when that
        /// field has no DescriptionAttribute.
        /// </summary>
        public static string GetDescription(this Enum dsp)
        {
            var str = dsp.ToString();
            var objs = dsp.GetType().GetField(str).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (objs == null || objs.Length == 0)
                return str;
            else
                return ((DescriptionAttribute)objs[0]).Description;
        }

        public static string MacAddress
        {
            get
            {
                try
                {
                    // Returns the first non-empty MacAddress among IP-enabled adapters. It returns
                    // an empty string when no adapter has one, and "unknown mac" if the query
                    // throws.
                    using (var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = TRUE"))
                    using (var moc = searcher.Get())
                        foreach (var mo in moc)
                        {
                            string mac = mo["MacAddress"]?.ToString();
                            if (!String.IsNullOrEmpty(mac))
                                return mac;
                        }
                    return String.Empty;
                }
                catch
                {
                    return "unknown mac";
                }
            }
        }
    }
}
