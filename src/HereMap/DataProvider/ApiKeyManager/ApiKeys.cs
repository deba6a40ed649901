using System.Configuration;

namespace RaldaNo.HereMap.DataProvider.ApiKeyManager
{
    public static class ApiKeys
    {
        /// <summary>
        /// The key set for the name in appSettings ("HereApiKey.name"), else the default key
        /// </summary>
        public static string GetKey(string name)
        {
            return (name == null ? null : ConfigurationManager.AppSettings["HereApiKey." + name]) ?? HereSettings.DefaultApiKey;
        }
    }
}
