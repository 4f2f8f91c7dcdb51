/*
 * Wraps remote calls for top lists, book search, search suggestions, chapter listings and app
 * login. Each method builds a new Client and a list of form key/value pairs, posts them with
 * PostWithOAuth to one endpoint constant, and returns whatever ApiPool.Parse makes of the
 * response. The methods share no state beyond class constants such as APP_ID and the endpoint
 * URLs, so they can be called in any order and at the same time. Numbers and flags are turned into
 * strings before sending, either with ToString or as "1" or "0".
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;


namespace Com.ZalnoVel.Net
{
    public partial class ApiPool
    {
        /// <summary>
        /// The only field sent is appid, taken from the APP_ID constant, so the call takes no
        /// arguments and has no paging.
        /// </summary>
        async public static Task<HttpRes> GetTopList()
        {
            Client request = new Client();
            List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
            pairs.Add(new KeyValuePair<string, string>("appid", APP_ID));
            HttpResponseMessage res = await request.PostWithOAuth(AP_REQ_URL_TOPLIST_GET_LIST, pairs);
            return await ApiPool.Parse(res);
        }

        /// <summary>
        /// Paging values arrive as strings and are sent unchanged, since ToString on a string
        /// returns the same text, so callers must format them, for example "1" and "20". No appid
        /// is added here, unlike GetTopList.
        /// </summary>
        async public static Task<HttpRes> GetTopListBookList(string topListID, string pageIndex, string pageSize)
        {
            Client request = new Client();
            List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
            pairs.Add(new KeyValuePair<string, string>("toplistid", topListID));
            pairs.Add(new KeyValuePair<string, string>("pageindex", pageIndex));
            pairs.Add(new KeyValuePair<string, string>("pagesize", pageSize.ToString()));
            HttpResponseMessage res = await request.PostWithOAuth(AP_REQ_URL_TOPLIST_GET_BOOKLIST, pairs);
            return await ApiPool.Parse(res);
        }

        /*-----------------------------------------------Book API-----------------------------------------------*/
        async public static Task<HttpRes> GetBookSearch(string key, string categoryName, string subCategoryName, string authorName,
            string bookName, string copyrightName, bool bVIP, int bookStatus, uint pageSize, uint pageIndex)
        {
            // This overload takes typed values and posts to the simple-search endpoint. Empty or
            // null filters are still added as pairs, because every pair is added without a check.
            Client request = new Client();
            List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
            pairs.Add(new KeyValuePair<string, string>("key", key));
            pairs.Add(new KeyValuePair<string, string>("categoryname", categoryName));
            pairs.Add(new KeyValuePair<string, string>("subcategoryname", subCategoryName));
            // The flag becomes "1" for true and "0" for false, so both states reach the server,
            // unlike the compress flag further down.
            pairs.Add(new KeyValuePair<string, string>("vip", bVIP ? "1" : "0"));
            // A status of 2, for example, is sent as "2".
            pairs.Add(new KeyValuePair<string, string>("bookstatus", bookStatus.ToString()));
            pairs.Add(new KeyValuePair<string, string>("authorname", authorName));
            pairs.Add(new KeyValuePair<string, string>("bookname", bookName));
            pairs.Add(new KeyValuePair<string, string>("copyrightname", copyrightName));
            // Both values are uint, so negative page numbers are ruled out by the type before the
            // call.
            pairs.Add(new KeyValuePair<string, string>("pagesize", pageSize.ToString()));
            pairs.Add(new KeyValuePair<string, string>("pageindex", pageIndex.ToString()));
            HttpResponseMessage res = await request.PostWithOAuth(AP_REQ_URL_SEARCH_SIMPLE_SEARCH, pairs);
            return await ApiPool.Parse(res);
        }

        /// <summary>
        /// This overload is chosen when the page values are int and the other arguments are
        /// strings, and it posts to a different search endpoint. The vip, length, type, format and
        /// status values are sent as given, so callers supply them already formatted.
        /// </summary>
        async public static Task<HttpRes> GetBookSearch(string key, string scope, int pageIndex, int pageSize, string rpID,
            string billingType, string categoryID, string bVIP, string length, string bookType, string bookFormat,
            string bookStatus)
        {
            Client request = new Client();
            List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
            pairs.Add(new KeyValuePair<string, string>("key", key));
            pairs.Add(new KeyValuePair<string, string>("scope", scope));
            pairs.Add(new KeyValuePair<string, string>("pageindex", pageIndex.ToString()));
            pairs.Add(new KeyValuePair<string, string>("pagesize", pageSize.ToString()));
            pairs.Add(new KeyValuePair<string, string>("rpid", rpID));
            pairs.Add(new KeyValuePair<string, string>("billingtype", billingType));
            // The category ID is sent under the key "catid".
            pairs.Add(new KeyValuePair<string, string>("catid", categoryID));
            pairs.Add(new KeyValuePair<string, string>("vip", bVIP));
            pairs.Add(new KeyValuePair<string, string>("length", length));
            pairs.Add(new KeyValuePair<string, string>("booktype", bookType));
            pairs.Add(new KeyValuePair<string, string>("bookformat", bookFormat));
            pairs.Add(new KeyValuePair<string, string>("bookstatus", bookStatus));
            HttpResponseMessage res = await request.PostWithOAuth(AP_REQ_URL_SEARCH_BOOK, pairs);
            return await ApiPool.Parse(res);
        }

        /// <summary>
        /// The key is sent together with appid and nothing else, so the result depends only on the
        /// typed text.
        /// </summary>
        async public static Task<HttpRes> GetAutoComplete(string key)
        {
            Client request = new Client();
            List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
            pairs.Add(new KeyValuePair<string, string>("key", key));
            pairs.Add(new KeyValuePair<string, string>("appid", APP_ID));
            HttpResponseMessage res = await request.PostWithOAuth(AP_REQ_URL_SEARCH_AUTOCOMPLETE, pairs);
            return await ApiPool.Parse(res);
        }

        /// <summary>
        /// The rpid and bookid integers are converted with ToString, so 12 becomes "12".
        /// </summary>
        async public static Task<HttpRes> GetAllBookChapter(int rpID, int bookID, bool bCompress)
        {
            Client request = new Client();
            List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
            pairs.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            pairs.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            // The iscompress key is only added when compression is requested. For false the key is
            // left out entirely rather than sent as "0".
            if (bCompress == true)
            {
                pairs.Add(new KeyValuePair<string, string>("iscompress", "1"));
            }
            HttpResponseMessage res = await request.PostWithOAuth(AP_REQ_URL_BOOK_GET_ALLCHAPTERINFO, pairs);
            return await ApiPool.Parse(res);
        }

        /// <summary>
        /// Unlike GetAllBookChapter, this call also sends appid and the caller's sdid, and it asks
        /// for one page at a time through pageindex and pagesize.
        /// </summary>
        async public static Task<HttpRes> GetVipBookChapter(string sdId, int rpId, int bookId, int pageIndex, int pageSize, bool bCompress)
        {
            Client request = new Client();
            List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
            pairs.Add(new KeyValuePair<string, string>("appid", APP_ID));
            pairs.Add(new KeyValuePair<string, string>("sdid", sdId));
            pairs.Add(new KeyValuePair<string, string>("rpid", rpId.ToString()));
            pairs.Add(new KeyValuePair<string, string>("bookid", bookId.ToString()));
            pairs.Add(new KeyValuePair<string, string>("pageindex", pageIndex.ToString()));
            pairs.Add(new KeyValuePair<string, string>("pagesize", pageSize.ToString()));
            // As in GetAllBookChapter, leaving compression off means the iscompress key is
            // omitted.
            if (bCompress == true)
            {
                pairs.Add(new KeyValuePair<string, string>("iscompress", "1"));
            }
            HttpResponseMessage res = await request.PostWithOAuth(AP_REQ_URL_BOOK_GET_VIP_CHAPTER_INFO, pairs);
            return await ApiPool.Parse(res);
        }

        /*-----------------------------------------------Account-----------------------------------------------*/
        async public static Task<HttpRes> AppGetLogin(string Appid, string Sdid, string Content)
        {
            // The app ID comes from the Appid argument rather than the APP_ID constant, so a
            // caller can log in under a different app. Sdid and Content are passed through as
            // given.
            Client request = new Client();
            List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
            pairs.Add(new KeyValuePair<string, string>("appid", Appid));
            pairs.Add(new KeyValuePair<string, string>("sdid", Sdid));
            pairs.Add(new KeyValuePair<string, string>("content", Content));
            HttpResponseMessage res = await request.PostWithOAuth(AP_REQ_URL_ACCOUNT_APP_LOGIN, pairs);
            return await ApiPool.Parse(res);
        }
    }

}
