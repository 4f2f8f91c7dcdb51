using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Com.ZalnoVel.Helper
{
    public static class DeviceHelper
    {
        private static readonly Uri BaseUri = new Uri("http://api.bookstore.example/");

        /// <summary>
        /// GETs url, relative ones from the bookstore service, and returns the body whatever the status.
        /// </summary>
        public static async Task<string> Get(string url)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                HttpResponseMessage response = await httpClient.GetAsync(new Uri(BaseUri, url));
                return await response.Content.ReadAsStringAsync();
            }
        }
    }
}
