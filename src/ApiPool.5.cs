using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Com.ZalnoVel.Net
{
    public partial class ApiPool
    {
        /// <summary>
        /// Posts user feedback. Unlike the other calls, the caller supplies the app id and SDID
        /// here instead of using APP_ID or ApiPoolData.
        /// </summary>
        public static async Task<HttpRes> AddUserSuggest(string Appid, string Sdid, string Content)
        {
            // Every call builds its own Client, so no connection or state is shared between
            // requests.
            var oClient = new Client();

            // Parameters go out as name/value pairs in the order added. Null values are passed
            // through unchecked.
            var paramList = new List<KeyValuePair<string, string>>();
            paramList.Add(new KeyValuePair<string, string>("appid", Appid));
            paramList.Add(new KeyValuePair<string, string>("sdid", Sdid));
            paramList.Add(new KeyValuePair<string, string>("content", Content));

            // 获取 Message Handler 输出结果
            var ResMessage = await oClient.PostWithOAuth("sdl.Qualarel_OpenApi.client.addusersuggest", paramList);
            return await Parse(ResMessage);
        }
        /// <summary>
        /// Fetches basic details for one book. The uint ids are sent as their decimal text.
        /// </summary>
        public static async Task<HttpRes> BookGetBasicInfo(uint rpID, uint bookID)
        {
            var oClient = new Client();

            var paramList = new List<KeyValuePair<string, string>>();
            paramList.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            paramList.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));

            // 获取 Message Handler 输出结果
            var ResMessage = await oClient.PostWithOAuth(AP_REQ_URL_BOOK_GET_BASICINFO, paramList);
            return await Parse(ResMessage);
        }
        /// <summary>
        /// Same lookup as BookGetBasicInfo but with an explicit SDID, sent to a separate endpoint.
        /// </summary>
        public static async Task<HttpRes> BookGetBasicInfoBySDID(uint rpID, uint bookID, string sdid)
        {
            var oClient = new Client();

            var paramList = new List<KeyValuePair<string, string>>();
            paramList.Add(new KeyValuePair<string, string>("sdid", sdid));
            paramList.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            paramList.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));

            // 获取 Message Handler 输出结果
            var ResMessage = await oClient.PostWithOAuth(AP_REQ_URL_BOOK_GET_BASICINFO_BY_SDID, paramList);
            return await Parse(ResMessage);
        }
        /// <summary>
        /// Fetches details for several books in one request. bookList is forwarded as given, and
        /// its format is left to the caller and the server.
        /// </summary>
        public static async Task<HttpRes> BookGetBasicInfoList(string bookList)
        {
            var oClient = new Client();

            var paramList = new List<KeyValuePair<string, string>>();
            paramList.Add(new KeyValuePair<string, string>("appid", APP_ID));
            paramList.Add(new KeyValuePair<string, string>("booklist", bookList));

            // 获取 Message Handler 输出结果
            var ResMessage = await oClient.PostWithOAuth(AP_REQ_URL_BOOK_GET_BASICINFOLIST, paramList);
            return await Parse(ResMessage);
        }
        /// <summary>
        /// Lists a book's chapters one page at a time. pageIndex and pageSize are sent as given,
        /// with no range check.
        /// </summary>
        public static async Task<HttpRes> BookGetChapterListByPageNo(int rpID, int bookID, int pageIndex, int pageSize)
        {
            var oClient = new Client();

            var paramList = new List<KeyValuePair<string, string>>();
            paramList.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            paramList.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            paramList.Add(new KeyValuePair<string, string>("pageindex", pageIndex.ToString()));
            paramList.Add(new KeyValuePair<string, string>("pagesize", pageSize.ToString()));

            // 获取 Message Handler 输出结果
            var ResMessage = await oClient.PostWithOAuth(AP_REQ_URL_BOOK_GET_CHAPTERLIST_BY_PAGENO, paramList);
            return await Parse(ResMessage);
        }
        /// <summary>
        /// Gets download keys for the chapters in chapterIDs, forwarded as one unmodified string.
        /// </summary>
        public static async Task<HttpRes> BookGetContentDownKeys(int rpID, int bookID, string chapterIDs, int fileType)
        {
            var oClient = new Client();

            var paramList = new List<KeyValuePair<string, string>>();
            // SDID and SN are read from the shared ApiPoolData instance at call time rather than
            // passed in, so they must be set before this runs or the request goes out with
            // whatever values the instance holds then.
            paramList.Add(new KeyValuePair<string, string>("sdid", Common.ApiPoolData.Instance.SDID));
            paramList.Add(new KeyValuePair<string, string>("appid", APP_ID));
            paramList.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            paramList.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            paramList.Add(new KeyValuePair<string, string>("chapterids", chapterIDs));
            paramList.Add(new KeyValuePair<string, string>("filetype", fileType.ToString()));
            paramList.Add(new KeyValuePair<string, string>("sn", Common.ApiPoolData.Instance.SN));

            // 获取 Message Handler 输出结果
            var ResMessage = await oClient.PostWithOAuth(AP_REQ_URL_BOOK_GET_CONTENT_DOWNKEYS, paramList);
            return await Parse(ResMessage);
        }
        /// <summary>
        /// Gets the download address for one page of one chapter. pageNo is sent as given.
        /// </summary>
        public static async Task<HttpRes> BookGetContentDownUrl(uint rpID, uint bookID, uint chapterID, int fileType, uint pageNo)
        {
            var oClient = new Client();

            var paramList = new List<KeyValuePair<string, string>>();
            // Like the down-keys call, this takes SDID and SN from ApiPoolData.Instance, so both
            // must be populated before a download address is requested.
            paramList.Add(new KeyValuePair<string, string>("sdid", Common.ApiPoolData.Instance.SDID));
            paramList.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            paramList.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            paramList.Add(new KeyValuePair<string, string>("chapterid", chapterID.ToString()));
            paramList.Add(new KeyValuePair<string, string>("filetype", fileType.ToString()));
            paramList.Add(new KeyValuePair<string, string>("sn", Common.ApiPoolData.Instance.SN));
            paramList.Add(new KeyValuePair<string, string>("pageno", pageNo.ToString()));

            // 获取 Message Handler 输出结果
            var ResMessage = await oClient.PostWithOAuth(AP_REQ_URL_BOOK_GET_CONTENT_DOWNURL, paramList);
            return await Parse(ResMessage);
        }
    }
}
