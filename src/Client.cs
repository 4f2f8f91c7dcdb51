/*
 * Sends HTTP requests to one fixed API host and returns the raw responses. PostWithOAuth appends
 * the token, consumer key, nonce, timestamp, version and API method name to the caller's list,
 * sorts it by key, signs the joined key=value text with HMAC-SHA1 and posts it as a form. Get adds
 * the access token, and the sdid when built with true, to a relative URL before GetWithoutToken
 * prefixes the host. Every request method logs exceptions through CrashReportTrace and returns
 * null instead of throwing.
 */
using BCCrypto;
using Com.ZalnoVel.Common;
using Com.ZalnoVel.Common.Crash;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Com.ZalnoVel.Net
{
    public class Client
    {
        private const string OAUTH_HOST = "http://api.bookstore.example";

        private readonly bool withSDID;

        public Client() : this(false)
        {
        }

        /// <summary>
        /// withSDID: Get also sends the current user's sdid.
        /// </summary>
        public Client(bool withSDID)
        {
            this.withSDID = withSDID;
        }

        /// <summary>
        /// Builds the text that gets signed by joining key=value pairs with no separator, so a=1
        /// and b=2 give a=1b=2. A value that starts with the ![escape] marker is signed without it,
        /// but the list itself keeps the prefix and is posted that way.
        /// </summary>
        private string GetPostParam(List<KeyValuePair<string, string>> paramMap)
        {
            string postParam = String.Empty;
            foreach (KeyValuePair<string, string> item in paramMap)
            {
                int index = item.Value.IndexOf("![escape]");
                if (index == 0)
                {
                    postParam += item.Key + "=" + item.Value.Substring("![escape]".Length);
                }
                else
                {
                    postParam += item.Key + "=" + item.Value;
                }
            }
            return postParam;
        }

        /// <summary>
        /// Orders pairs by key with string.Compare, which uses the current culture, and this order
        /// fixes the signed text.
        /// </summary>
        private static int KeyPairSort(KeyValuePair<string, string> left, KeyValuePair<string, string> right)
        {
            return string.Compare(left.Key, right.Key);
        }

        public async Task<HttpResponseMessage> PostWithoutOAuth(string host, List<KeyValuePair<string, string>> paramMap)
        {
            Uri reqUri = new Uri(host);

            using HttpClient httpClient = new HttpClient();

            try
            {
                // Sorts the caller's list in place; no OAuth fields or signature are added on this
                // path.
                paramMap.Sort(KeyPairSort);
                FormUrlEncodedContent content = new FormUrlEncodedContent(paramMap);

                HttpResponseMessage response = await httpClient.PostAsync(reqUri, content);

                return response;
            }
            catch (HttpRequestException e)
            {
                CrashReportTrace.WriteException(e);
                return null;
            }
            catch (Exception e)
            {
                CrashReportTrace.WriteException(e);
                return null;
            }
        }

        public Task<HttpResponseMessage> Get(string url)
        {
            // Uses & when the URL already has a query, so book?id=3 becomes
            // book?id=3&oauth_token=... and plain book becomes book?oauth_token=...; after this,
            // sdid can always follow with &.
            url += (url.Contains("?") ? "&" : "?") + "oauth_token=" + Uri.EscapeDataString(ApiPoolData.Instance.OauthAccessToken);
            if (withSDID)
            {
                url += "&sdid=" + Uri.EscapeDataString(ApiPoolData.Instance.SDID);
            }
            return GetWithoutToken(url);
        }

        public async Task<HttpResponseMessage> GetWithoutToken(string url)
        {
            using HttpClient httpClient = new HttpClient();
            httpClient.MaxResponseContentBufferSize = int.MaxValue;

            try
            {
                // The url is treated as relative to the host and joined to it with a slash.
                return await httpClient.GetAsync(new Uri(OAUTH_HOST + "/" + url));
            }
            catch (Exception e)
            {
                CrashReportTrace.WriteException(e);
                return null;
            }
        }

        public async Task<HttpResponseMessage> PostWithOAuth(string method, List<KeyValuePair<string, string>> paramMap)
        {
            Uri reqUri = new Uri(OAUTH_HOST);

            using HttpClient httpClient = new HttpClient();
            httpClient.MaxResponseContentBufferSize = int.MaxValue;
            Random rd = new Random();
            int nonce = rd.Next(1000000000);           
            TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime();

            string oauthToken = ApiPoolData.Instance.OauthAccessToken;
            // These fields go into the caller's list, so reusing one list for a second call would
            // carry the earlier fields and signature into it.
            paramMap.Add(new KeyValuePair<string, string>("oauth_token", oauthToken));
            paramMap.Add(new KeyValuePair<string, string>("oauth_consumer_key", "YOUR_CONSUMER_KEY"));
            paramMap.Add(new KeyValuePair<string, string>("oauth_nonce", nonce.ToString()));
            paramMap.Add(new KeyValuePair<string, string>("oauth_signature_method", "HMAC-SHA1"));
            paramMap.Add(new KeyValuePair<string, string>("oauth_timestamp", Math.Round(ts.TotalSeconds).ToString()));
            paramMap.Add(new KeyValuePair<string, string>("oauth_version", "2.0"));

            paramMap.Add(new KeyValuePair<string, string>("method", method));


            // Sorting must come before GetPostParam so the signed text follows key order.
            // oauth_signature is added after both steps, so it is left out of what it signs and
            // ends up last in the body.
            paramMap.Sort(KeyPairSort);

            string signatureBase = GetPostParam(paramMap);
            

            string hmacSha1 = BCCryptoAlgorithm.HMAC_SHA1_HEX(signatureBase, "YOUR_APP_SECRET");
            paramMap.Add(new KeyValuePair<string, string>("oauth_signature", hmacSha1));

            try
            {
                FormUrlEncodedContent content = new FormUrlEncodedContent(paramMap);

                HttpResponseMessage response = await httpClient.PostAsync(reqUri, content);

                return response;
            }catch(HttpRequestException e)
            {
                CrashReportTrace.WriteException(e);
                return null;
            }
            catch (Exception e)
            {
                CrashReportTrace.WriteException(e);
                return null;
            }
        }
    }
}
