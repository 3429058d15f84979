/*
 * Downloads a JSON object of string keys and values from a web endpoint and returns it as a
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;

namespace ALLEVEX.Model {
    public class StoreCodeFetcher {

        /// <summary>
        /// Static, so every fetcher instance reuses one client.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        public StoreCodeFetcher()
        {

        }

        public async Task<Dictionary<string, string>> GetData()
        {
            string uri = "https://allevex.example/wp-json/api/store_codes";
            // When set, the STORE_CODES_URL environment variable replaces the default endpoint.
            uri = Environment.GetEnvironmentVariable("STORE_CODES_URL") ?? uri;

            HttpResponseMessage response = await client.GetAsync(uri).ConfigureAwait(false);

            // A non-success status throws HttpRequestException, so no error body is parsed.
            response.EnsureSuccessStatusCode();
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(await response.Content.ReadAsStringAsync());

        }
    }
}
