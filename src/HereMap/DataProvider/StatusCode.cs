using System.Net;

namespace RaldaNo.HereMap.DataProvider
{
    public static class StatusCode
    {
        /// <summary>
        /// The status of a response that holds a result
        /// </summary>
        public const HttpStatusCode StatusCodeResult = HttpStatusCode.OK;
    }
}
