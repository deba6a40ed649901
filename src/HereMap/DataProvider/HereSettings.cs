using System.Configuration;

namespace RaldaNo.HereMap.DataProvider
{
    /// <summary>
    /// Where the HERE service is and the default API key, read from the calling program's appSettings
    /// ("HereBaseUrl", "HereApiKey"); a caller may set them in code.
    /// </summary>
    public static class HereSettings
    {
        public static string BaseUrl { get; set; } = ConfigurationManager.AppSettings["HereBaseUrl"];

        public static string DefaultApiKey { get; set; } = ConfigurationManager.AppSettings["HereApiKey"];
    }
}
