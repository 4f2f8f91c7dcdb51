/*
 * Fetches paged lists of newest books from two endpoints and turns each reply into an HttpRes.
 * Both public methods build a page-number and page-size parameter list, hand it to
 * Client.PostWithOAuth, which adds the signing fields and posts it, and pass the response to
 * Parse. Parse reads the body as JSON and fills in the HTTP status and the two numeric result
 * codes, or marks the result NotImplemented when reading fails.
 */
using Com.ZalnoVel.Common;
using Com.ZalnoVel.Common.Crash;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace Com.ZalnoVel.Net
{
    public partial class ApiPool
    {
        public async static Task<HttpRes> getNewAuthorNewestBook(int pageIndex, int pageSize)
        {
            Client client = new Client();

            List<KeyValuePair<string, string>> paramMap = new List<KeyValuePair<string, string>>();

            paramMap.Add(new KeyValuePair<string, string>("p_no", pageIndex.ToString()));
            paramMap.Add(new KeyValuePair<string, string>("p_size", pageSize.ToString()));

            HttpResponseMessage response = await client.PostWithOAuth(AP_REQ_URL_NEW_AUTHOR_NEWEST_BOOK, paramMap);

            return await Parse(response);
        }

        public async static Task<HttpRes> getPublicNewestBook(int pageIndex,int pageSize)
        {
            Client client = new Client();

            List<KeyValuePair<string, string>> paramMap = new List<KeyValuePair<string, string>>();

            paramMap.Add(new KeyValuePair<string, string>("p_no", pageIndex.ToString()));
            paramMap.Add(new KeyValuePair<string, string>("p_size", pageSize.ToString()));

            HttpResponseMessage response = await client.PostWithOAuth(AP_REQ_URL_PUBLIC_NEWEST_BOOK, paramMap);

            return await Parse(response);
        }

        private async static Task<HttpRes> Parse(HttpResponseMessage response)
        {
            HttpRes httpRes = new HttpRes();
            JsonObject jsonObject = null;
            try
            {
                // Client returns null when a request fails, and reading Content from null throws
                // here, so every failed request ends in the catch block.
                string jsonString = await response.Content.ReadAsStringAsync();
                // When the body is not a JSON object, httpRes keeps its defaults: Json stays null
                // and StatusCode stays 0, so IsOk is false.
                if (JsonObject.TryParse(jsonString, out jsonObject))
                {                    
                    httpRes.Json = jsonObject;
                    httpRes.StatusCode = response.StatusCode;
                    // The indexer gives null for a missing key and Convert.ToInt32 turns null into
                    // 0, so an absent field reads as 0, which IsOk treats as success; non-numeric
                    // text throws FormatException and lands in the catch.
                    httpRes.ReturnCode = Convert.ToInt32(httpRes["return_code"]); 
                    httpRes.Code = Convert.ToInt32(httpRes["code"]); 
                }
            }
            catch (System.Exception e)
            {
                if (response == null)
                {
                    CrashReportTrace.WriteMsgLog(e.Message, true);
                }
                else
                {
                    CrashReportTrace.WriteException(e);
                }
                httpRes.StatusCode = System.Net.HttpStatusCode.NotImplemented;
            }
            
            return httpRes;
        }
    }
}
