/*
 * Chapter-order requests are sent as form posts. Each method creates its own Client and builds a
 * key/value form starting with appid and sdid. It adds any request fields, posts through
 * PostWithOAuth to one endpoint constant, and returns whatever Parse makes of the response. No
 * state is kept between calls apart from the shared SDID singleton, so the methods can be called
 * in any order.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
namespace Com.ZalnoVel.Net
{
    public partial class ApiPool
    {
        /// <summary>
        /// The chapterIDs string goes into the form exactly as given, with no format check,
        /// splitting or trimming here.
        /// </summary>
        public static async Task<HttpRes> NotifyReportMultiChapterMSLebai(int rpID, int bookID, string chapterIDs)
        {
            var apiClient = new Client();
            var form = new List<KeyValuePair<string, string>>();
            form.Add(new KeyValuePair<string, string>("appid", APP_ID));
            // SDID is read from the shared singleton on every call, so a change to it affects the
            // very next request; nothing here checks it for null or empty.
            form.Add(new KeyValuePair<string, string>("sdid", Common.ApiPoolData.Instance.SDID));
            form.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            form.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            form.Add(new KeyValuePair<string, string>("chapterids", chapterIDs));
            // There is no try/catch, so any exception from the post or from Parse reaches the
            // caller through the returned task.
            var response = await apiClient.PostWithOAuth(AP_REQ_URL_ORDER_GET_MULTI_CHAPTER_INFO, form);
            return await Parse(response);
        }
        /// <summary>
        /// This overload sends only rpid and bookid to the unpaid-chapter endpoint; the
        /// three-argument overload below uses a different endpoint.
        /// </summary>
        public static async Task<HttpRes> NotifyReportAllChapterMSLebai(int rpID, int bookID)
        {
            var apiClient = new Client();
            var form = new List<KeyValuePair<string, string>>();
            form.Add(new KeyValuePair<string, string>("appid", APP_ID));
            form.Add(new KeyValuePair<string, string>("sdid", Common.ApiPoolData.Instance.SDID));
            form.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            form.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            var response = await apiClient.PostWithOAuth(AP_REQ_URL_ORDER_GET_UNPAID_CHAPTER_INFO, form);
            return await Parse(response);
        }
        /// <summary>
        /// This overload adds startchapterid and posts to the _N variant of the unpaid-chapter URL.
        /// Callers choose the endpoint by choosing the overload.
        /// </summary>
        public static async Task<HttpRes> NotifyReportAllChapterMSLebai(int rpID, int bookID, int startChapterId)
        {
            var apiClient = new Client();
            var form = new List<KeyValuePair<string, string>>();
            form.Add(new KeyValuePair<string, string>("appid", APP_ID));
            form.Add(new KeyValuePair<string, string>("sdid", Common.ApiPoolData.Instance.SDID));
            form.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            form.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            form.Add(new KeyValuePair<string, string>("startchapterid", startChapterId.ToString()));
            var response = await apiClient.PostWithOAuth(AP_REQ_URL_ORDER_GET_UNPAID_CHAPTER_INFO_N, form);
            return await Parse(response);
        }
        /// <summary>
        /// Only the two common fields are sent, so the request is tied to the caller solely through
        /// sdid and whatever PostWithOAuth attaches.
        /// </summary>
        public static async Task<HttpRes> GetUserBalance()
        {
            var apiClient = new Client();
            var form = new List<KeyValuePair<string, string>>();
            form.Add(new KeyValuePair<string, string>("appid", APP_ID));
            form.Add(new KeyValuePair<string, string>("sdid", Common.ApiPoolData.Instance.SDID));
            var response = await apiClient.PostWithOAuth(AP_REQ_URL_ORDER_GET_USER_BALANCE, form);
            return await Parse(response);
        }
        /// <summary>
        /// The form fields match the two-argument unpaid-chapter overload; only the endpoint
        /// constant differs.
        /// </summary>
        public static async Task<HttpRes> NotifyReportOrderAll(int rpID, int bookID)
        {
            var apiClient = new Client();
            var form = new List<KeyValuePair<string, string>>();
            form.Add(new KeyValuePair<string, string>("appid", APP_ID));
            form.Add(new KeyValuePair<string, string>("sdid", Common.ApiPoolData.Instance.SDID));
            form.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            form.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            var response = await apiClient.PostWithOAuth(AP_REQ_URL_ORDER_ORDER_ALL_CHAPTER, form);
            return await Parse(response);
        }
        /// <summary>
        /// The IDs here are uint, so ToString never produces a minus sign, unlike the int-based
        /// methods where, for example, -1 is sent as "-1".
        /// </summary>
        public static async Task<HttpRes> NotifyReportOrderMultipleNew(uint rpID, uint bookID, string chapterIDs)
        {
            var apiClient = new Client();
            var form = new List<KeyValuePair<string, string>>();
            form.Add(new KeyValuePair<string, string>("appid", APP_ID));
            form.Add(new KeyValuePair<string, string>("sdid", Common.ApiPoolData.Instance.SDID));
            form.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            form.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            form.Add(new KeyValuePair<string, string>("chapterids", chapterIDs));
            var response = await apiClient.PostWithOAuth(AP_REQ_URL_ORDER_ORDER_MULTI_CHAPTER, form);
            return await Parse(response);
        }
        /// <summary>
        /// chapterID is sent under the key startchapterid and chapterNum under chapternum. Neither
        /// is range-checked, so a chapterNum of 0 or below reaches the server unchanged.
        /// </summary>
        public static async Task<HttpRes> OrderChapterByRequest(int rpID, int bookID, int chapterID, int chapterNum)
        {
            var apiClient = new Client();
            var form = new List<KeyValuePair<string, string>>();
            form.Add(new KeyValuePair<string, string>("appid", APP_ID));
            form.Add(new KeyValuePair<string, string>("sdid", Common.ApiPoolData.Instance.SDID));
            form.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            form.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            form.Add(new KeyValuePair<string, string>("startchapterid", chapterID.ToString()));
            form.Add(new KeyValuePair<string, string>("chapternum", chapterNum.ToString()));
            var response = await apiClient.PostWithOAuth(AP_REQ_URL_ORDER_ORDER_MULTI_CHAPTER_NEW, form);
            return await Parse(response);
        }
    }
}
