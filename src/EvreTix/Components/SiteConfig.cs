/*
 * Exposes the appSettings values SiteName and UploadDir through nested static classes. Each read
 * goes straight to ConfigurationManager and gives null when the key is absent.
 */
using System.Configuration;

namespace EvreTix.Components
{
    public static class SiteConfig
    {
        public static class SiteInfo
        {
            public static string SiteName
            {
                get { return ConfigurationManager.AppSettings["SiteName"]; }
            }
        }

        public static class SiteOption
        {
            public static string UploadDir
            {
                get { return ConfigurationManager.AppSettings["UploadDir"]; }
            }
        }
    }
}
