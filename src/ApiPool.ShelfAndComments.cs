/*
 * Each method builds a list of form fields, posts it with Client.PostWithOAuth to a fixed endpoint
 * constant, and returns the HttpRes that Parse produces from the response. The methods hold no
 * state of their own. They read only the shared ApiPoolData.Instance, which supplies the SDID and
 * the login flag. The order and shelf calls assert a logged-in session first. The comment calls
 * skip that check, and two of them send no sdid at all.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

using Com.ZalnoVel.Common;

namespace Com.ZalnoVel.Net
{
    public partial class ApiPool
    {
        //订单

        public static async Task<HttpRes> OrderSetAutoPayStatus(uint rpID, uint bookID)
        {
            // Debug.Assert only fires in debug builds. In a release build a logged-out call still
            // posts, using whatever SDID the shared instance holds.
            Debug.Assert(ApiPoolData.Instance.IsLogedin);

            // A fresh Client is built for every request, so no connection or state is carried
            // between calls.
            var client = new Client();
            List<KeyValuePair<string, string>> formFields = new List<KeyValuePair<string, string>>();
            formFields.Add(new KeyValuePair<string, string>("appid", APP_ID));
            formFields.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            formFields.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            formFields.Add(new KeyValuePair<string, string>("sdid", ApiPoolData.Instance.SDID));

            var response = await client.PostWithOAuth(AP_REQ_URL_ORDER_SET_AUTOPAY_STATUS, formFields);

            // The raw body is written to the debug output before parsing. Of these methods, only
            // this one logs.
            Debug.WriteLine(response.Content);
            var res = await Parse(response);
            return  res  ;
        }

        //书架
        
        public async Task<HttpRes> ShelfAdd(string sdID,int rpID, int bookID)
        {
            Debug.Assert(ApiPoolData.Instance.IsLogedin);

            Client client=new Client();
            List<KeyValuePair<string, string>> formFields = new List<KeyValuePair<string, string>>();
            formFields.Add(new KeyValuePair<string, string>("appid", APP_ID));
            // Unlike the other calls, sdid comes from the caller's argument rather than from
            // ApiPoolData.Instance.SDID, so the caller decides which ID is sent.
            formFields.Add(new KeyValuePair<string, string>("sdid", sdID));
            // The rpID and bookID parameters are signed ints here, while the other methods take
            // uint. A negative value would be sent as text such as "-3".
            formFields.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            formFields.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));

            var response = await client.PostWithOAuth(AP_REQ_URL_SHELF_ADD, formFields);
            var res= await Parse(response);

            return res;
        }
        
        public async Task<HttpRes> ShelfGetBookList(uint rpID, bool bDeleted)
        {
            Debug.Assert(ApiPoolData.Instance.IsLogedin);

            Client client = new Client();
            List<KeyValuePair<string, string>> formFields = new List<KeyValuePair<string, string>>();
            formFields.Add(new KeyValuePair<string, string>("appid", APP_ID));
            formFields.Add(new KeyValuePair<string, string>("sdid", ApiPoolData.Instance.SDID));
            // A zero rpID is sent as "-1" and any other value as its digits. For example, 0
            // becomes "-1" and 12 becomes "12".
            formFields.Add(new KeyValuePair<string, string>("rpid", rpID==0 ? "-1" : rpID.ToString()));
            // The flag is encoded as "1" for true and "0" for false.
            formFields.Add(new KeyValuePair<string, string>("isdel", bDeleted ? "1" : "0"));

            var response = await client.PostWithOAuth(AP_REQ_URL_SHELF_GET_BOOKLIST, formFields);
            var res = await Parse(response);

            return res;
        }
        
        public async Task<HttpRes> ShelfDelete(uint rpID,uint bookID)
        {
            Debug.Assert(ApiPoolData.Instance.IsLogedin);

            Client client = new Client();
            List<KeyValuePair<string, string>> formFields = new List<KeyValuePair<string, string>>();
            formFields.Add(new KeyValuePair<string, string>("appid", APP_ID));
            formFields.Add(new KeyValuePair<string, string>("sdid", ApiPoolData.Instance.SDID));
            formFields.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            formFields.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));

            var response = await client.PostWithOAuth(AP_REQ_URL_SHELF_DELETE, formFields);
            var res = await Parse(response);

            return res;
        }

        //评论

        public async Task<HttpRes> CommentGetList(uint pageIndex, uint pageSize)
        {
            var client = new Client();
            List<KeyValuePair<string, string>> formFields = new List<KeyValuePair<string, string>>();
            formFields.Add(new KeyValuePair<string, string>("appid", APP_ID));
            // This overload names the user only through sdid and sends no rpid or bookid.
            formFields.Add(new KeyValuePair<string, string>("sdid", ApiPoolData.Instance.SDID));
            formFields.Add(new KeyValuePair<string, string>("pageindex", pageIndex.ToString()));
            formFields.Add(new KeyValuePair<string, string>("pagesize", pageSize.ToString()));

            var response = await client.PostWithOAuth(AP_REQ_URL_COMMENT_GET_LIST_BY_USER, formFields);
            var res = await Parse(response);
            return res;
        }
        /// <summary>
        /// The by-book overload sends rpid and bookid but no sdid, so the request carries no user
        /// ID in its form fields.
        /// </summary>
        public async Task<HttpRes> CommentGetList(uint rpID, uint bookID, uint pageIndex, uint pageSize)
        {
            var client = new Client();
            List<KeyValuePair<string, string>> formFields = new List<KeyValuePair<string, string>>();
            formFields.Add(new KeyValuePair<string, string>("appid", APP_ID));
            // Page values are sent exactly as given. A zero index or size is not checked before
            // posting.
            formFields.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            formFields.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));
            formFields.Add(new KeyValuePair<string, string>("pageindex", pageIndex.ToString()));
            formFields.Add(new KeyValuePair<string, string>("pagesize", pageSize.ToString()));

            var response = await client.PostWithOAuth(AP_REQ_URL_COMMENT_GET_LIST_BY_BOOK, formFields);
            var res = await Parse(response);
            return res;
        }
        public async Task<HttpRes> CommentGetBookRateInfo(uint rpID, uint bookID)
        {
            // The rating request carries only the app ID, rpid and bookid, with no session ID.
            var client = new Client();
            List<KeyValuePair<string, string>> formFields = new List<KeyValuePair<string, string>>();
            formFields.Add(new KeyValuePair<string, string>("appid", APP_ID));
            formFields.Add(new KeyValuePair<string, string>("rpid", rpID.ToString()));
            formFields.Add(new KeyValuePair<string, string>("bookid", bookID.ToString()));

            var response = await client.PostWithOAuth(AP_REQ_URL_COMMENT_GET_BOOK_RATEINFO, formFields);
            var res = await Parse(response);
            return res;
        }
        public async Task<HttpRes> CommentGetBasicInfo(string commentID)
        {
            var client = new Client();
            List<KeyValuePair<string, string>> formFields = new List<KeyValuePair<string, string>>();
            // Only commentid is posted, with no appid or sdid. A null commentID is placed in the
            // field list unchanged.
            formFields.Add(new KeyValuePair<string, string>("commentid",commentID));

            var response = await client.PostWithOAuth(AP_REQ_URL_COMMENT_GET_BASICINFO, formFields);
            var res = await Parse(response);
            return res;
        }
       
    }

}
