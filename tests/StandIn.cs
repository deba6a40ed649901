using System.Net;
using System.Net.Sockets;
using RaldaNo.HereMap.DataProvider;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RaldaNo.Tests
{
    /// <summary>
    /// Starts the HERE stand-in server once, on a free loopback port, and points the provider's settings at it
    /// </summary>
    internal static class StandIn
    {
        private static string m_BaseUrl;

        public static void Use()
        {
            if (m_BaseUrl == null)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                var baseUrl = $"http://127.0.0.1:{((IPEndPoint) probe.LocalEndpoint).Port}/";
                probe.Stop();
                HereServer.HereServer.Start(baseUrl);
                m_BaseUrl = baseUrl;
            }
            HereSettings.BaseUrl = m_BaseUrl;
            HereSettings.DefaultApiKey = "test-key";
        }
    }
}
