/*
 * Builds and sends book download, VIP chapter and auto-pay order requests for ApiPool, each as a
 * static async method that returns the parsed HttpRes. Every method follows the same path: create
 * a new Client, fill an ordered list of string key/value form parameters starting with appid,
 * await PostWithOAuth against one endpoint constant, then await Parse on the response. Some
 * methods also read sdid, and one also reads sn, from the shared ApiPoolData singleton at call
 * time, so those values must be set before the call. No method catches exceptions, so failures
 * from posting or parsing reach the caller.
 */
using Com.ZalnoVel.Common;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace Com.ZalnoVel.Net
{
    public partial class ApiPool
    {
        /// <summary>
        /// 下载图书的单个图片文件
        /// </summary>
        /// <param name="chapterIDs">章节编号，多个章节之间英文逗号隔开</param>
        public static async Task<HttpRes> SendReq_Book_GetContentDownUrls(int rpID, int bookID, string chapterIDs, int fileType)
        {
            // A new Client is created for each request; none of these methods shares or reuses
            // one.
            Client httpClient = new Client();
            // Parameters are kept in a list rather than a dictionary, so PostWithOAuth receives
            // them in the order they are added.
            List<KeyValuePair<string, string>> lstParams = new List<KeyValuePair<string, string>>();
            lstParams.Add(new KeyValuePair<string, string>("appid", APP_ID));
            lstParams.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            lstParams.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            // chapterIDs is passed through unchanged, for example "101,102,103"; null or empty
            // input is not checked here.
            lstParams.Add(new KeyValuePair<string, string>("chapterids", chapterIDs));
            lstParams.Add(new KeyValuePair<string, string>("filetype", fileType.ToString()));

            // The post is awaited before Parse runs, and Parse is awaited too, so the returned
            // task completes only after both steps.
            var response = await httpClient.PostWithOAuth(AP_REQ_URL_BOOK_GET_CONTENT_DOWNURLS, lstParams);

            var httpRes = await Parse(response);
            return httpRes;
        }
        /// <summary>
        /// 下载图书的压缩包
        /// </summary>
        public static async Task<HttpRes> SendReq_Book_GetContentPack_DownUrls(uint rpID, uint bookID, string chapterIDs, int fileType)
        {
            // Same parameter set and order as SendReq_Book_GetContentDownUrls, but the ids are
            // uint, so negative values cannot be sent, and the post goes to the pack endpoint.
            Client httpClient = new Client();
            List<KeyValuePair<string, string>> lstParams = new List<KeyValuePair<string, string>>();
            lstParams.Add(new KeyValuePair<string, string>("appid", APP_ID));
            lstParams.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            lstParams.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            lstParams.Add(new KeyValuePair<string, string>("chapterids", chapterIDs));
            lstParams.Add(new KeyValuePair<string, string>("filetype", fileType.ToString()));

            var response = await httpClient.PostWithOAuth(AP_REQ_URL_BOOK_GET_CONTENT_PACK_DOWNURLS, lstParams);
            var httpRes = await Parse(response);
            return httpRes;
        }


        /// <summary>
        /// 获取书籍的下载信息
        /// </summary>
        /// <param name="bCompress">是否压缩</param>
        public static async Task<HttpRes> SendReq_Book_GetDownloadInfo(int rpID, int bookID, int fileType, bool bCompress)
        {
            Client httpClient = new Client();
            List<KeyValuePair<string, string>> lstParams = new List<KeyValuePair<string, string>>();
            lstParams.Add(new KeyValuePair<string, string>("appid", APP_ID));
            // sdid and sn come from ApiPoolData.Instance when the call runs, not from arguments,
            // so the values sent are whatever the singleton holds at that moment.
            lstParams.Add(new KeyValuePair<string, string>("sdid", ApiPoolData.Instance.SDID));
            lstParams.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            lstParams.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            lstParams.Add(new KeyValuePair<string, string>("filetype", fileType.ToString()));
            lstParams.Add(new KeyValuePair<string, string>("sn", ApiPoolData.Instance.SN));
            // When bCompress is false, the iscompress key is left out entirely instead of being
            // sent as "0".
            if (bCompress)
            {
                lstParams.Add(new KeyValuePair<string, string>("iscompress", "1"));
            }

            // The endpoint receives appid, sdid, rpid, bookid, filetype, sn and, when requested,
            // iscompress, in that order.
            var response = await httpClient.PostWithOAuth(AP_REQ_URL_BOOK_GET_DOWNLOAD_INFO, lstParams);
            var httpRes = await Parse(response);
            return httpRes;
        }

        /// <summary>
        /// 获取该书籍的 VIP 章节信息
        /// </summary>
        public static async Task<HttpRes> SendReq_Book_GetVipChapterInfo(uint rpID, uint bookID, bool bCompress)
        {
            Client httpClient = new Client();
            List<KeyValuePair<string, string>> lstParams = new List<KeyValuePair<string, string>>();
            lstParams.Add(new KeyValuePair<string, string>("appid", APP_ID));
            lstParams.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            lstParams.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            // Unlike GetDownloadInfo, this request sends sdid after bookid and sends no filetype
            // or sn.
            lstParams.Add(new KeyValuePair<string, string>("sdid", ApiPoolData.Instance.SDID));
            if (bCompress)
            {
                lstParams.Add(new KeyValuePair<string, string>("iscompress", "1"));
            }

            var response = await httpClient.PostWithOAuth(AP_REQ_URL_BOOK_GET_VIP_CHAPTER_INFO, lstParams);
            var httpRes = await Parse(response);
            return httpRes;
        }

        /// <summary>
        /// 购买VIP服务(按书ID进行购买)
        /// </summary>
        public static async Task<HttpRes> SendReq_Order_DoAutoPayByBookID(uint rpID, uint bookID)
        {
            // Sends the same four parameters, appid, rpid, bookid and sdid, as the cancel and
            // status requests; only the endpoint differs.
            Client httpClient = new Client();
            List<KeyValuePair<string, string>> lstParams = new List<KeyValuePair<string, string>>();
            lstParams.Add(new KeyValuePair<string, string>("appid", APP_ID));
            lstParams.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            lstParams.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            lstParams.Add(new KeyValuePair<string, string>("sdid", ApiPoolData.Instance.SDID));

            var response = await httpClient.PostWithOAuth(AP_REQ_URL_ORDER_DO_AUTOPAY_BY_BOOKID, lstParams);
            var httpRes = await Parse(response);
            return httpRes;
        }

        /// <summary>
        /// 取消自动扣费
        /// </summary>
        public static async Task<HttpRes> SendReq_Order_Cancel_AutoPay(uint rpID, uint bookID)
        {
            Client httpClient = new Client();
            List<KeyValuePair<string, string>> lstParams = new List<KeyValuePair<string, string>>();
            lstParams.Add(new KeyValuePair<string, string>("appid", APP_ID));
            lstParams.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            lstParams.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            lstParams.Add(new KeyValuePair<string, string>("sdid", ApiPoolData.Instance.SDID));

            var response = await httpClient.PostWithOAuth(AP_REQ_URL_ORDER_CANCEL_AUTOPAY, lstParams);
            var httpRes = await Parse(response);
            return httpRes;
        }

        /// <summary>
        /// Posts appid, rpid, bookid and sdid to AP_REQ_URL_ORDER_GET_AUTOPAY_STATUS, the same set
        /// the two methods above send, and returns the parsed HttpRes.
        /// </summary>
        public static async Task<HttpRes> SendReq_Order_GetAutoPayStatus(uint rpID, uint bookID)
        {
            Client httpClient = new Client();
            List<KeyValuePair<string, string>> lstParams = new List<KeyValuePair<string, string>>();
            lstParams.Add(new KeyValuePair<string, string>("appid", APP_ID));
            lstParams.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            lstParams.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            lstParams.Add(new KeyValuePair<string, string>("sdid", ApiPoolData.Instance.SDID));

            var response = await httpClient.PostWithOAuth(AP_REQ_URL_ORDER_GET_AUTOPAY_STATUS, lstParams);
            var httpRes = await Parse(response);
            return httpRes;
        }
    }
}
