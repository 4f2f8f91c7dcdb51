/*
 * Posts two kinds of form requests through Client.PostWithOAuth and returns whatever Parse makes
 * of each response. The suggestion call takes its appid and sdid from the caller. The download-URL
 * call takes sdid and sn from the shared ApiPoolData.Instance, so that data must be set before it
 * is called.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Com.ZalnoVel.Net
{
    public partial class ApiPool
    {
        public static async Task<HttpRes> AddUserSuggest(string Appid, string Sdid, string Content)
        {
            // A new Client is created on every call, and nothing is shared between requests here.
            var apiClient = new Client();

            var paramList = new List<KeyValuePair<string, string>>();
            paramList.Add(new KeyValuePair<string, string>("appid", Appid));
            paramList.Add(new KeyValuePair<string, string>("sdid", Sdid));
            paramList.Add(new KeyValuePair<string, string>("content", Content));

            // 获取 Message Handler 输出结果
            var responseMessage = await apiClient.PostWithOAuth("sdl.Qualarel_OpenApi.client.addusersuggest", paramList);
            return await Parse(responseMessage);
        }
        public static async Task<HttpRes> BookGetContentDownUrl(uint rpID, uint bookID, uint chapterID, int fileType, uint pageNo)
        {
            var apiClient = new Client();

            // Numeric ids are sent as their default ToString text; for example, chapterID 42
            // becomes "42" and fileType -1 becomes "-1".
            var paramList = new List<KeyValuePair<string, string>>();
            paramList.Add(new KeyValuePair<string, string>("sdid", Common.ApiPoolData.Instance.SDID));
            paramList.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            paramList.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            paramList.Add(new KeyValuePair<string, string>("chapterid", chapterID.ToString()));
            paramList.Add(new KeyValuePair<string, string>("filetype", fileType.ToString()));
            paramList.Add(new KeyValuePair<string, string>("sn", Common.ApiPoolData.Instance.SN));
            paramList.Add(new KeyValuePair<string, string>("pageno", pageNo.ToString()));

            // 获取 Message Handler 输出结果
            var responseMessage = await apiClient.PostWithOAuth(AP_REQ_URL_BOOK_GET_CONTENT_DOWNURL, paramList);
            // The response is handed to Parse without a status check here.
            return await Parse(responseMessage);
        }
    }
}
