/*
 * Wraps several server calls in the same way: each method creates a new Client, puts its fields
 * into a list of key/value pairs, posts that list to one endpoint constant, and returns the
 * HttpRes that ApiPool.Parse builds from the response. Most methods add APP_ID, and several add
 * the SDID, LocalSN or StartTick read from the ApiPoolData.Instance singleton, so those values
 * must be set before calling. All methods but ClientStatUpload post through PostWithOAuth.
 * ClientStatUpload builds one text string, RSA-encrypts it and posts it through PostWithoutOAuth.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Com.ZalnoVel.Common;


namespace Com.ZalnoVel.Net
{
    public partial class ApiPool
    {
        /// <summary>
        /// 取得评论回复列表
        /// </summary>
        /// <param name="commentID"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<HttpRes> GetDownloadList(string commentID, uint pageIndex, uint pageSize)
        {
            // This overload posts commentid plus paging to the comment reply-list endpoint;
            // pageIndex and pageSize are unsigned and go out as their decimal text, for example 2
            // and 20 become "2" and "20".
            Client client = new Client();

            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            list.Add(new KeyValuePair<string, string>("appid", APP_ID));
            list.Add(new KeyValuePair<string, string>("commentid", commentID));
            list.Add(new KeyValuePair<string, string>("pageindex", pageIndex.ToString()));
            list.Add(new KeyValuePair<string, string>("pagesize", pageSize.ToString()));

            HttpResponseMessage res = await client.PostWithOAuth(AP_REQ_URL_COMMENT_GET_REPLY_LIST, list);

            return await ApiPool.Parse(res);
        }

        /// <summary>
        /// 投稿新评论
        /// </summary>
        /// <param name="rpID"></param>
        /// <param name="bookID"></param>
        /// <param name="type"></param>
        /// <param name="posterID"></param>
        /// <param name="title"></param>
        /// <param name="content"></param>
        /// <param name="rate"></param>
        /// <returns></returns>
        public async Task<HttpRes> CommentPost(uint rpID, uint bookID, int type, string posterID, string title, string content, string rate)
        {
            // The caller's type goes out as "objtype" and posterID as "objid"; rate is already a
            // string and is sent unchanged. SDID is read from the singleton when the call is made.
            Client client = new Client();

            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            list.Add(new KeyValuePair<string, string>("appid", APP_ID));
            list.Add(new KeyValuePair<string, string>("sdid", ApiPoolData.Instance.SDID));
            list.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            list.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            list.Add(new KeyValuePair<string, string>("objtype", type.ToString()));
            list.Add(new KeyValuePair<string, string>("objid", posterID));
            list.Add(new KeyValuePair<string, string>("title", title));
            list.Add(new KeyValuePair<string, string>("content", content));
            list.Add(new KeyValuePair<string, string>("rate", rate));

            HttpResponseMessage res = await client.PostWithOAuth(AP_REQ_URL_COMMENT_POST, list);

            return await ApiPool.Parse(res);
        }

        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="publicKey"></param>
        /// <returns></returns>
        public async Task<HttpRes> UserLogin(string publicKey)
        {
            // The server receives the caller's publicKey together with the SDID and LocalSN stored
            // in ApiPoolData.
            Client client = new Client();

            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            list.Add(new KeyValuePair<string, string>("appid", APP_ID));
            list.Add(new KeyValuePair<string, string>("sdid", ApiPoolData.Instance.SDID));
            list.Add(new KeyValuePair<string, string>("sn", ApiPoolData.Instance.LocalSN));
            list.Add(new KeyValuePair<string, string>("pubkey", publicKey));

            HttpResponseMessage res = await client.PostWithOAuth(AP_REQ_URL_CLIENT_LOGIN, list);

            return await ApiPool.Parse(res);
        }
        /// <summary>
        /// 设备统计信息上传
        /// </summary>
        /// <param name="strHardwareID"></param>
        /// <param name="strIPAddress"></param>
        /// <param name="bOffline"></param>
        /// <returns></returns>
        public async Task<HttpRes> ClientStatUpload(string strHardwareID, string strIPAddress, bool bOffline)
        { 
            Client client=new Client();
            // The values are joined into name=value pairs split by '&' with no escaping, so the
            // hardware ID and IP address text appear exactly as given.
            string info = @"user_id=" + ApiPoolData.Instance.SDID
                + @"&uniq_id=" + strHardwareID
                + @"&intra_ip=" + strIPAddress
                + @"&start_time=" + ApiPoolData.Instance.StartTick
                + @"&quit_time=";
            // When bOffline is false the string ends with "quit_time=" and that field is left
            // empty.
            if (bOffline)
            { 
                // The cast to long drops the fraction of TotalSeconds, so an elapsed span of
                // 1234.9 seconds is written as 1234.
                info+=(long)(DateTime.Now-DateTime.Parse("1970-1-1")).TotalSeconds;
            }
            // The whole plaintext, not each field, is encrypted, and the result is what goes into
            // the "data" field.
            string eninfo = BCCrypto.BCCryptoAlgorithm.RSAEncrypt(info);
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            list.Add(new KeyValuePair<string, string>("st_id", "16"));
            list.Add(new KeyValuePair<string, string>("data", eninfo));

            // Unlike the other calls in this class, this request goes out through
            // PostWithoutOAuth.
            HttpResponseMessage res = await client.PostWithoutOAuth(AP_REQ_URL_CLIENT_STAT_UPLOAD, list);

            return await ApiPool.Parse(res);
        }
        /// <summary>
        /// 获得用户信息
        /// </summary>
        /// <returns></returns>
        public async Task<HttpRes> GetUserInfo()
        {
            // The only fields sent are the SDID from the singleton and APP_ID, so the result
            // depends on which SDID is stored when the call runs.
            Client client = new Client();

            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            list.Add(new KeyValuePair<string, string>("sdid", ApiPoolData.Instance.SDID));
            list.Add(new KeyValuePair<string, string>("appid", APP_ID));

            HttpResponseMessage res = await client.PostWithOAuth(AP_REQ_URL_USER_GET_USERINFO, list);

            return await ApiPool.Parse(res);
        }

        /// <summary>
        /// 获得广告列表
        /// </summary>
        /// <returns></returns>
        public async Task<HttpRes> GetTipsList()
        {
            Client client = new Client();

            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            // typeid is a fixed literal, not taken from the caller.
            list.Add(new KeyValuePair<string, string>("typeid", "9003"));
            list.Add(new KeyValuePair<string, string>("appid", APP_ID));

            HttpResponseMessage res = await client.PostWithOAuth(AP_REQ_URL_TIPS_GET_LIST, list);

            return await ApiPool.Parse(res);
        }
        /// <summary>
        /// 获得推荐同类书
        /// </summary>
        /// <param name="bookList"></param>
        /// <param name="type"></param>
        /// <param name="count"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public async Task<HttpRes> GetRecommendIntelibooklist(string bookList, string type, uint count, uint pageIndex, uint pageSize)
        {
            // bookList and type are passed through as plain strings, so the caller must put them
            // in whatever format the server reads; the three numbers are sent as decimal text.
            Client client = new Client();

            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            list.Add(new KeyValuePair<string, string>("sdid", ApiPoolData.Instance.SDID));
            list.Add(new KeyValuePair<string, string>("appid", APP_ID));
            list.Add(new KeyValuePair<string, string>("inbooklist", bookList));
            list.Add(new KeyValuePair<string, string>("type", type));
            list.Add(new KeyValuePair<string, string>("count", count.ToString()));
            list.Add(new KeyValuePair<string, string>("pageindex", pageIndex.ToString()));
            list.Add(new KeyValuePair<string, string>("pagesize", pageSize.ToString()));

            HttpResponseMessage res = await client.PostWithOAuth(AP_REQ_URL_RECOMMEND_INTELI_BOOKLIST, list);

            return await ApiPool.Parse(res);
        }
        /// <summary>
        /// 获得预下载列表信息
        /// </summary>
        /// <param name="devicetype"></param>
        /// <returns></returns>
        public async Task<HttpRes> GetDownloadList(string devicetype)
        {
            // This overload differs from the commentID one only in its parameter list, so the
            // argument count decides which endpoint a call reaches; needdetail is always sent as
            // "0".
            Client client = new Client();

            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            list.Add(new KeyValuePair<string, string>("needdetail", "0"));
            list.Add(new KeyValuePair<string, string>("appid", APP_ID));
            list.Add(new KeyValuePair<string, string>("devicetype", devicetype));

            HttpResponseMessage res = await client.PostWithOAuth(AP_REQ_URL_BOOK_GET_DOWNLOADLIST, list);

            
            // Both the post and the parse are awaited, so the Task completes only after the
            // response has been converted into an HttpRes.
            return await ApiPool.Parse(res);
        }
    }
}
