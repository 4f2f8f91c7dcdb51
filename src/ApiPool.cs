/*
 * Builds GET requests for a book service's open API, sends them through DeviceHelper.Get and wraps
 * each JSON reply in an HttpRes whose Status is 0 when the reply's code is 200 and -1 for any
 * other code. GetSystemToken fetches a client-credentials token and stores it under "AccessToken"
 * in the system account container from LocalSettingsHelper. Every method from SearchNewVersionInfo
 * onward reads that stored value back and sends it as access_token, so a token has to be stored
 * before those calls. When one of those replies has code 401, the method asks for a new system
 * token and, only if that succeeds, calls itself again with the same arguments and returns the
 * second result. User login takes two steps: GetUserChallenge returns a challenge string, and
 * GetUserToken mixes it into the hashed password and saves the returned credentials through Auth.
 */
#region

using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Windows.Storage.Streams;
using Windows.Storage;
using Com.ZalnoVel.Data;
using Windows.Data.Json;
using Com.ZalnoVel.Core;
using Com.ZalnoVel.Helper;

#endregion

namespace Com.ZalnoVel.Net
{
    /// <summary>
    ///     接口池
    /// </summary>
    public partial class ApiPool
    {
        #region 常量

        /// <summary>
        ///     应用ID
        /// </summary>
        public const string APP_ID = "YOUR_APP_ID";

        /// <summary>
        ///     应用Key
        /// </summary>
        public const string APP_KEY = "YOUR_APP_KEY";

        /// <summary>
        ///     应用密钥
        /// </summary>
        public const string APP_SECRET_KEY = "YOUR_APP_SECRET_KEY";

        /// <summary>
        ///     应用回调地址
        /// </summary>
        public const string APP_REDIRECT_URI = "http://oauth.example/oauth/success.html";

        /// <summary>
        ///     认证服务地址
        /// </summary>
        private const string AP_REQ_URL_AUTH_SYSTEM_TOKEN = "http://oauth.example/oauth/token";

        /// <summary>
        /// These two addresses are absolute URLs used as they stand by GetUserChallenge and
        /// GetUserToken, unlike the dotted API names further down.
        /// </summary>
        private const string AP_REQ_URL_AUTH_CHALLENGE = "http://api.oauth.example/auth/challenge";
        private const string AP_REQ_URL_AUTH_USER_TOKEN = "http://api.oauth.example/auth/pwd";

        //api地址
        private const string AP_REQ_URL_CATEGORY_GET_LIST = "sdl.Cloudary_OpenApi.category.getlist";
        /// <summary>
        /// From here on the constants are API method names rather than full addresses; each request
        /// method puts one of them in front of "?" and its query string and passes the result to
        /// DeviceHelper.Get unchanged.
        /// </summary>
        private const string AP_REQ_URL_CATEGORY_GET_BOOKLIST = "sdl.Cloudary_OpenApi.category.getbooklist";
        /// <summary>
        /// CategoryGetSubCategoryByPID sends this name either with a parentid pair or without one,
        /// depending on whether its argument parses as an int.
        /// </summary>
        private const string AP_REQ_URL_CATEGORY_GET_SUBCATEBYID = "sdl.Cloudary_OpenApi.category.getsubcatebypid";

        /// <summary>
        /// ToplistGetTopList sends this name with access_token as the only query pair.
        /// </summary>
        private const string AP_REQ_URL_TOPLIST_GET_LIST = "sdl.Cloudary_OpenApi.toplist.getlist";
        /// <summary>
        /// ToplistGetBookList pairs this name with toplistid, pageindex and pagesize, all passed
        /// through as caller-supplied strings.
        /// </summary>
        private const string AP_REQ_URL_TOPLIST_GET_BOOKLIST = "sdl.Cloudary_OpenApi.toplist.getbooklist";

        /// <summary>
        /// SearchSimpleSearch always sends all twelve of its query pairs to this name, even when
        /// the optional text fields are empty.
        /// </summary>
        private const string AP_REQ_URL_SEARCH_SIMPLE_SEARCH = "sdl.Cloudary_OpenApi.search.simplesearch";
        /// <summary>
        /// SearchBook sends fifteen query pairs to this name, including job_id and the stored
        /// token.
        /// </summary>
        private const string AP_REQ_URL_SEARCH_BOOK = "sdl.Cloudary_OpenApi.search.searchbook";
        /// <summary>
        /// SearchAutoComplete sends only the token, a fresh job id and the key text to this name.
        /// </summary>
        private const string AP_REQ_URL_SEARCH_AUTOCOMPLETE = "sdl.Cloudary_OpenApi.search.autocomplete";

        /// <summary>
        /// Both BookGetAllChapterInfo and BookGetVIPChapterIntegrity send their requests to this
        /// same name with the same four pairs; only their parameter types differ.
        /// </summary>
        private const string AP_REQ_URL_BOOK_GET_ALLCHAPTERINFO = "sdl.Cloudary_OpenApi.book.getallchapterinfo";
        /// <summary>
        /// BookGetBasicInfo sends rpid and bookid here along with a job id.
        /// </summary>
        private const string AP_REQ_URL_BOOK_GET_BASICINFO = "sdl.Cloudary_OpenApi.book.getbasicinfo";
        /// <summary>
        /// BookGetBasicInfoBySDID adds an sdid pair to the same set of values that BookGetBasicInfo
        /// sends.
        /// </summary>
        private const string AP_REQ_URL_BOOK_GET_BASICINFO_BY_SDID = "sdl.Cloudary_OpenApi.book.getbasicinfobysdid";
        /// <summary>
        /// BookGetBasicInfoList sends many books in one booklist value, escaped as a whole.
        /// </summary>
        private const string AP_REQ_URL_BOOK_GET_BASICINFOLIST = "sdl.Cloudary_OpenApi.book.getbasicinfolist";
        /// <summary>
        /// Paged chapter listing; BookGetChapterListByPageNo sends the page number and size with no
        /// job id.
        /// </summary>
        private const string AP_REQ_URL_BOOK_GET_CHAPTERLIST_BY_PAGENO = "sdl.Cloudary_OpenApi.book.getchapterlistbypageno";
        /// <summary>
        /// BookGetContentDownKeys sends a chapter id list and a file type to this name.
        /// </summary>
        private const string AP_REQ_URL_BOOK_GET_CONTENT_DOWNKEYS = "sdl.Cloudary_OpenApi.book.getcontentdownkeys";
        /// <summary>
        /// Single-chapter download address; BookGetContentDownURL sends a chapter id, a file type
        /// and a page number.
        /// </summary>
        private const string AP_REQ_URL_BOOK_GET_CONTENT_DOWNURL = "sdl.Cloudary_OpenApi.book.getcontentdownurl";
        /// <summary>
        /// Despite the different method name, GetSNBDownURLs is the method that sends its request
        /// here.
        /// </summary>
        private const string AP_REQ_URL_BOOK_GET_CONTENT_DOWNURLS = "sdl.Cloudary_OpenApi.book.getcontentdownurls";
        /// <summary>
        /// BookGetContentPackDownURLs sends the same four pairs as GetSNBDownURLs, but to this
        /// name.
        /// </summary>
        private const string AP_REQ_URL_BOOK_GET_CONTENT_PACK_DOWNURLS = "sdl.Cloudary_OpenApi.book.getcontentpackdownurls";
        /// <summary>
        /// BookGetDownloadInfo sends a file type and a compression flag to this name.
        /// </summary>
        private const string AP_REQ_URL_BOOK_GET_DOWNLOAD_INFO = "sdl.Cloudary_OpenApi.book.getdownloadinfo";
        /// <summary>
        /// BookGetVipchapterInfo is the only method in this file that sends both sdid and paging
        /// values together.
        /// </summary>
        private const string AP_REQ_URL_BOOK_GET_VIP_CHAPTER_INFO = "sdl.Cloudary_OpenApi.book.getvipchapterinfo";

        /// <summary>
        /// Every order name except RECORD_CONSUME_LOG feeds one of the AP_REQ_ORDER_* query
        /// templates further down.
        /// </summary>
        private const string AP_REQ_URL_ORDER_DO_AUTOPAY_BY_BOOKID = "sdl.Cloudary_OpenApi.order.doautopaybybookid";
        private const string AP_REQ_URL_ORDER_CANCEL_AUTOPAY = "sdl.Cloudary_OpenApi.order.cancelautopaystatus";
        private const string AP_REQ_URL_ORDER_GET_AUTOPAY_STATUS = "sdl.Cloudary_OpenApi.order.getautopaystatusbybookid";
        private const string AP_REQ_URL_ORDER_GET_MULTI_CHAPTER_INFO = "sdl.Cloudary_OpenApi.order.getmultichapterinfo";
        private const string AP_REQ_URL_ORDER_GET_UNPAID_CHAPTER_INFO = "sdl.Cloudary_OpenApi.order.getunpaidchapterinfo";
        /// <summary>
        /// Holds the same text as AP_REQ_URL_ORDER_GET_UNPAID_CHAPTER_INFO; the two templates built
        /// from them differ only by an extra startchapterid placeholder.
        /// </summary>
        private const string AP_REQ_URL_ORDER_GET_UNPAID_CHAPTER_INFO_N = "sdl.Cloudary_OpenApi.order.getunpaidchapterinfo";
        private const string AP_REQ_URL_ORDER_GET_USER_BALANCE = "sdl.Cloudary_OpenApi.order.getuserbalance";
        private const string AP_REQ_URL_ORDER_ORDER_ALL_CHAPTER = "sdl.Cloudary_OpenApi.order.orderallchapter";
        private const string AP_REQ_URL_ORDER_ORDER_MULTI_CHAPTER = "sdl.Cloudary_OpenApi.order.ordermultichapter";
        /// <summary>
        /// Its template takes a start chapter and a chapter count rather than a list of chapter
        /// ids.
        /// </summary>
        private const string AP_REQ_URL_ORDER_ORDER_MULTI_CHAPTER_NEW = "sdl.Cloudary_OpenApi.order.ordermultichapternew";
        private const string AP_REQ_URL_ORDER_RECORD_CONSUME_LOG = "sdl.Cloudary_OpenApi.order.recordconsumelog";
        private const string AP_REQ_URL_ORDER_SET_AUTOPAY_STATUS = "sdl.Cloudary_OpenApi.order.setautopaystatus";

        /// <summary>
        /// Of the shelf names, only DELETE is turned into a query template below.
        /// </summary>
        private const string AP_REQ_URL_SHELF_ADD = "sdl.Cloudary_OpenApi.shelf.add";
        private const string AP_REQ_URL_SHELF_GET_BOOKLIST = "sdl.Cloudary_OpenApi.shelf.getbooklist";
        private const string AP_REQ_URL_SHELF_DELETE = "sdl.Cloudary_OpenApi.shelf.delete";

        /// <summary>
        /// The by-book, by-user and reply-list names each get a paging template below; the other
        /// comment names have none.
        /// </summary>
        private const string AP_REQ_URL_COMMENT_GET_BASICINFO = "sdl.Cloudary_OpenApi.comment.getbasicinfo";
        private const string AP_REQ_URL_COMMENT_GET_BOOK_RATEINFO = "sdl.Cloudary_OpenApi.comment.getbookrateinfo";
        private const string AP_REQ_URL_COMMENT_GET_LIST_BY_BOOK = "sdl.Cloudary_OpenApi.comment.getlistbybook";
        private const string AP_REQ_URL_COMMENT_GET_LIST_BY_USER = "sdl.Cloudary_OpenApi.comment.getlistbyuser";
        private const string AP_REQ_URL_COMMENT_GET_REPLY_LIST = "sdl.Cloudary_OpenApi.comment.getreplylist";
        private const string AP_REQ_URL_COMMENT_POST = "sdl.Cloudary_OpenApi.comment.post";

        /// <summary>
        /// The mobile register and login names are given second names below as
        /// AP_REQ_CLIENT_CONNECT_REGISTER and AP_REQ_CLIENT_LOGIN, with no query template added.
        /// </summary>
        private const string AP_REQ_URL_CLIENT_MOBILE_REG = "sdl.Cloudary_OpenApi.client.mobileregister";
        private const string AP_REQ_URL_CLIENT_GET_CLIENT_PFX = "sdl.Cloudary_OpenApi.cert.getclientpfx";
        /// <summary>
        /// Holds the same text as AP_REQ_URL_FEEDBACK, which is the constant UserFeedBack actually
        /// sends.
        /// </summary>
        private const string AP_REQ_URL_CLIENT_ADD_USER_SUGGEST = "sdl.Cloudary_OpenApi.client.addusersuggest";
        private const string AP_REQ_URL_CLIENT_DATA_COLLECTION = "sdl.Cloudary_OpenApi.client.datacollection";
        /// <summary>
        /// ClientGetVersionInfo sends clienttype and a fixed version value of "1.0" to this name.
        /// </summary>
        private const string AP_REQ_URL_CLIENT_GET_VERSIONINFO = "sdl.Cloudary_OpenApi.client.getversioninfo";
        private const string AP_REQ_URL_CLIENT_LOGIN = "sdl.Cloudary_OpenApi.client.loggin";
        private const string AP_REQ_URL_CLIENT_PUSH_MESSAGE = "sdl.Cloudary_OpenApi.client.pushmessage";

        /// <summary>
        /// USER_GET_USERINFO and TIPS_GET_LIST get second names without templates as
        /// AP_REQ_USER_GET_INFO and AP_REQ_TIPS_GET_LIST.
        /// </summary>
        private const string AP_REQ_URL_USER_GET_USERINFO = "sdl.Cloudary_OpenApi.user.getuserinfo";
        private const string AP_REQ_URL_TIPS_GET_LIST = "sdl.Cloudary_OpenApi.tips.getlist";
        private const string AP_REQ_URL_SUBJECT_GET_INFO = "sdl.Cloudary_OpenApi.subject.getinfo";
        private const string AP_REQ_URL_RECOMMEND_FAMOUT_BOOKLIST = "sdl.Cloudary_OpenApi.recommend.famousbooklist";
        private const string AP_REQ_URL_RECOMMEND_FAMOUT_USERLIST = "sdl.Cloudary_OpenApi.recommend.famoususerlist";
        /// <summary>
        /// Only the intelligent-recommendation name gets a query template,
        /// AP_REQ_RECOMMAND_INTEREST_BOOK_LIST, with five placeholders.
        /// </summary>
        private const string AP_REQ_URL_RECOMMEND_INTELI_BOOKLIST = "sdl.Cloudary_OpenApi.recommend.intellibooklist";

        private const string AP_REQ_URL_DEPOSIT_CARD = "sdl.Cloudary_OpenApi.deposit.card";
        private const string AP_REQ_URL_DEPOSIT_SMS = "sdl.Cloudary_OpenApi.deposit.sms";

        private const string AP_REQ_URL_SYNC_COMPARE_BOOK_CHAPTER = "sdl.Cloudary_OpenApi.sync.comparebookchapter";

        /// <summary>
        /// The device names use a different prefix from the rest; AP_REQ_URL_DEVICE_CHALLENGE below
        /// is a second name for getChallenge.
        /// </summary>
        private const string AP_REQ_URL_DEVICE_GET_CHALLENGE = "gk.app.device.getChallenge";
        private const string AP_REQ_URL_DEVICE_BIND = "gk.app.device.bind";
        private const string AP_REQ_URL_DEVICE_UNBIND = "gk.app.device.unbind";
        private const string AP_REQ_URL_DEVICE_ACTIVATE = "gk.app.device.activate";
        private const string AP_REQ_URL_DEVICE_LOGIN = "gk.core.device.login";

        /// <summary>
        /// Same text as AP_REQ_URL_CLIENT_ADD_USER_SUGGEST, so feedback and the user-suggestion
        /// name reach one API method.
        /// </summary>
        private const string AP_REQ_URL_FEEDBACK = "sdl.Cloudary_OpenApi.client.addusersuggest";
        /// <summary>
        /// Unlike the neighbouring names, this stat upload target is a full absolute URL.
        /// </summary>
        private const string AP_REQ_URL_CLIENT_STAT_UPLOAD = "http://stat.example/data/receive";


        // 20150531 IOS新增接口
        /// <summary>
        /// 获取榜单列表（分N个榜单）
        /// </summary>
        private const string AP_REQ_URL_TOPLIST_GET_LIST_WITH_N_TOP = "sdl.Cloudary_OpenApi.toplist.getlistwithntop";

        /// <summary>
        /// 获取书籍分类列表（分N个分类）
        /// </summary>
        private const string AP_REQ_URL_CATEGORY_GET_LIST_WITH_N_TOP = "sdl.Cloudary_OpenApi.category.getcatewithntop";

        /// <summary>
        /// 获取最新出版作品列表
        /// </summary>
        private const string AP_REQ_URL_PUBLIC_NEWEST_BOOK = "sdlqidian.qidianapi.toplist.getpulicbooklist";

        /// <summary>
        /// 新芽作者发布列表
        /// </summary>
        private const string AP_REQ_URL_NEW_AUTHOR_NEWEST_BOOK = "sdlqidian.qidianapi.toplist.getnewauthorlist";

        /// <summary>
        /// No template or method in this file uses the app-login name or the download-list name.
        /// </summary>
        private const string AP_REQ_URL_ACCOUNT_APP_LOGIN = "sdl.Cloudary_OpenApi.account.applogin";
        private const string AP_REQ_URL_BOOK_GET_DOWNLOADLIST = "sdl.Cloudary_OpenApi.book.getdownloadlist";
        /// <summary>
        /// A const alias; changing AP_REQ_URL_DEVICE_GET_CHALLENGE changes this value as well, at
        /// compile time.
        /// </summary>
        private const string AP_REQ_URL_DEVICE_CHALLENGE = AP_REQ_URL_DEVICE_GET_CHALLENGE;

        // Client.Get addresses; placeholders follow the argument order of each string.Format call
        private const string AP_REQ_ORDER_DO_AUTO_PAY_BY_BOOK = AP_REQ_URL_ORDER_DO_AUTOPAY_BY_BOOKID + "?rpid={0}&bookid={1}";
        /// <summary>
        /// Same two placeholders as the auto-pay template above, so {0} is rpid and {1} is bookid;
        /// for example rpid 5 and bookid 12 give cancelautopaystatus?rpid=5&amp;bookid=12.
        /// </summary>
        private const string AP_REQ_ORDER_CANCEL_AUTO_PAY_BY_BOOK = AP_REQ_URL_ORDER_CANCEL_AUTOPAY + "?rpid={0}&bookid={1}";
        private const string AP_REQ_ORDER_GET_AUTO_PAY_STATUS_BY_BOOK = AP_REQ_URL_ORDER_GET_AUTOPAY_STATUS + "?rpid={0}&bookid={1}";
        private const string AP_REQ_ORDER_SET_AUTO_PAY_STATUS_BY_BOOK = AP_REQ_URL_ORDER_SET_AUTOPAY_STATUS + "?rpid={0}&bookid={1}";
        /// <summary>
        /// {2} takes the chapter id list as text; for example 5, 12 and "1,2" produce
        /// ...getmultichapterinfo?rpid=5&amp;bookid=12&amp;chapterids=1,2, and the template does no
        /// escaping of its own.
        /// </summary>
        private const string AP_REQ_ORDER_GET_MULTI_CHAPTER_INFO = AP_REQ_URL_ORDER_GET_MULTI_CHAPTER_INFO + "?rpid={0}&bookid={1}&chapterids={2}";
        private const string AP_REQ_ORDER_GET_UNPAID_CHAPTER_INFO = AP_REQ_URL_ORDER_GET_UNPAID_CHAPTER_INFO + "?rpid={0}&bookid={1}";
        /// <summary>
        /// Built on the _N name, so apart from the extra startchapterid={2} it reaches the same API
        /// method as the template above.
        /// </summary>
        private const string AP_REQ_ORDER_GET_UNPAID_CHAPTER_INFO_NEW = AP_REQ_URL_ORDER_GET_UNPAID_CHAPTER_INFO_N + "?rpid={0}&bookid={1}&startchapterid={2}";
        /// <summary>
        /// Carries no placeholders, so formatting it with any arguments leaves the text unchanged.
        /// </summary>
        private const string AP_REQ_ORDER_GET_USER_BALANCE = AP_REQ_URL_ORDER_GET_USER_BALANCE;
        /// <summary>
        /// Built on orderallchapter and takes only rpid and bookid, with no chapter placeholder.
        /// </summary>
        private const string AP_REQ_ORDER_GET_ALL_CHAPTER = AP_REQ_URL_ORDER_ORDER_ALL_CHAPTER + "?rpid={0}&bookid={1}";
        /// <summary>
        /// Three placeholders: rpid, bookid, then the chapter id list in {2}.
        /// </summary>
        private const string AP_REQ_ORDER_BUY_CHAPTER_ALL = AP_REQ_URL_ORDER_ORDER_MULTI_CHAPTER + "?rpid={0}&bookid={1}&chapterids={2}";
        /// <summary>
        /// Four placeholders: the start chapter goes in {2} and the number of chapters in {3}, e.g.
        /// 5, 12, 100, 10 gives ...startchapterid=100&amp;chapternum=10.
        /// </summary>
        private const string AP_REQ_ORDER_BUY_CHAPTER_ALL_NEW = AP_REQ_URL_ORDER_ORDER_MULTI_CHAPTER_NEW + "?rpid={0}&bookid={1}&startchapterid={2}&chapternum={3}";
        /// <summary>
        /// Shelf delete needs the same rpid then bookid order as the order templates.
        /// </summary>
        private const string AP_REQ_SHELF_DELETE_BOOK = AP_REQ_URL_SHELF_DELETE + "?rpid={0}&bookid={1}";
        /// <summary>
        /// Argument order differs from the order templates: bookid fills {0} and rpid fills {1},
        /// followed by pageindex and pagesize, so passing rpid first would swap the two ids.
        /// </summary>
        private const string AP_REQ_COMMENT_GET_LIST_BY_BOOK = AP_REQ_URL_COMMENT_GET_LIST_BY_BOOK + "?bookid={0}&rpid={1}&pageindex={2}&pagesize={3}";
        /// <summary>
        /// Takes no book or rpid, only pageindex in {0} and pagesize in {1}.
        /// </summary>
        private const string AP_REQ_COMMENT_GET_LIST_BY_SDID = AP_REQ_URL_COMMENT_GET_LIST_BY_USER + "?pageindex={0}&pagesize={1}";
        /// <summary>
        /// The comment id goes in {0}, then paging in {1} and {2}.
        /// </summary>
        private const string AP_REQ_COMMENT_GET_REPLY_LLIST = AP_REQ_URL_COMMENT_GET_REPLY_LIST + "?commentid={0}&pageindex={1}&pagesize={2}";
        /// <summary>
        /// AP_REQ_CLIENT_LOGIN through AP_REQ_TIPS_GET_LIST are plain second names with no query
        /// part.
        /// </summary>
        private const string AP_REQ_CLIENT_LOGIN = AP_REQ_URL_CLIENT_LOGIN;
        private const string AP_REQ_CLIENT_CONNECT_REGISTER = AP_REQ_URL_CLIENT_MOBILE_REG;
        private const string AP_REQ_USER_GET_INFO = AP_REQ_URL_USER_GET_USERINFO;
        private const string AP_REQ_TIPS_GET_LIST = AP_REQ_URL_TIPS_GET_LIST;
        /// <summary>
        /// Five placeholders in order: inbooklist, type, count, pageindex, pagesize.
        /// </summary>
        private const string AP_REQ_RECOMMAND_INTEREST_BOOK_LIST = AP_REQ_URL_RECOMMEND_INTELI_BOOKLIST + "?inbooklist={0}&type={1}&count={2}&pageindex={3}&pagesize={4}";
        /// <summary>
        /// A single size placeholder for the N-top toplist name.
        /// </summary>
        private const string AP_REQ_TOPLIST_GET_TOPLIST_SIZE = AP_REQ_URL_TOPLIST_GET_LIST_WITH_N_TOP + "?size={0}";
        /// <summary>
        /// Three placeholders: cateid in {0}, then size and csize.
        /// </summary>
        private const string AP_REQ_CATEGORY_GET_TOPLIST = AP_REQ_URL_CATEGORY_GET_LIST_WITH_N_TOP + "?cateid={0}&size={1}&csize={2}";
        /// <summary>
        /// These two newest-list templates use p_no and p_size where the other templates use
        /// pageindex and pagesize.
        /// </summary>
        private const string AP_REQ_NREWEST_BOOK_LIST = AP_REQ_URL_PUBLIC_NEWEST_BOOK + "?p_no={0}&p_size={1}";
        private const string AP_REQ_NREWEST_AUTHOR_BOOK_LIST = AP_REQ_URL_NEW_AUTHOR_NEWEST_BOOK + "?p_no={0}&p_size={1}";

        #endregion

        /// <summary>
        ///     简易URL字符转义
        /// </summary>
        /// <param name="src"></param>
        /// <returns>目标字符串</returns>
        public static string EasyEscape(string src)
        {
            // Percent-encodes everything outside the unreserved set, for example "a b&c" becomes
            // "a%20b%26c"; the request methods below call Uri.EscapeDataString directly instead of
            // this wrapper.
            return Uri.EscapeDataString(src);
        }

        /// <summary>
        ///     获取系统级令牌
        /// </summary>
        public async Task<HttpRes> GetSystemToken()
        {
            // Client-credentials request to the absolute token URL; the client id and secret
            // travel in the query string of a GET.
            const string function = AP_REQ_URL_AUTH_SYSTEM_TOKEN;
            // string.Join keeps the array order, giving
            // grant_type=client_credentials&scope=all&client_id=...&client_secret=... with only
            // the two app values escaped.
            var set = new[]
            {
                "grant_type=client_credentials",
                "scope=all",
                "client_id=" + Uri.EscapeDataString(APP_ID),
                "client_secret=" + Uri.EscapeDataString(APP_SECRET_KEY)
            };
            string url = function + "?" + string.Join("&", set);

            // The reply is read as a JSON object with a numeric code and then either a data object
            // holding access_token or a message string.
            string json = await DeviceHelper.Get(url);
            JsonObject jsonReply = JsonObject.Parse(json);
            // The raw code is stored in Status first and then replaced by the 0/-1 result on the
            // next step.
            var authRes = new HttpRes
            {
                Status = (int) jsonReply.GetValue("code").GetNumber()
            };
            // 200 becomes 0 and every other code, 401 included, becomes -1; callers test Status ==
            // 0 for success.
            authRes.Status = authRes.Status == 200 ? 0 : -1;

            switch (authRes.Status)
            {
                    // 正常
                case 0:
                    // The data member is read as an object here, whereas the request methods below
                    // read their data member with GetString.
                    JsonObject tokenData = jsonReply.GetValue("data").GetObject();
                    string accessToken = tokenData.GetValue("access_token").GetString();

                    // This is the container every request method reads "AccessToken" from, so a
                    // successful call here is what lets their 401 retry run with a new token.
                    ApplicationDataContainer localSettings = LocalSettingsHelper.GetSystemAccountContainer();

                    // Overwrites any earlier token; nothing is written to settings when the reply
                    // code is not 200.
                    localSettings.Values["AccessToken"] = accessToken;
                    // Contents holds the token string on success and the server's message on
                    // failure, so callers have to check Status before using it.
                    authRes.Contents = accessToken;

                    break;
                    // 内部错误
                default:
                    // On failure the reply has to carry a message member, since it is read without
                    // any check.
                    authRes.Contents = jsonReply.GetValue("message").GetString();
                    break;
            }

            return authRes;
        }

        /// <summary>
        ///     获取系统级令牌并设置状态
        /// </summary>
        public async Task<bool> GetSystemTokenAndSetStatus()
        {
            // Does the request through GetSystemToken; the only added effect is recording the
            // outcome through ApiAccessHelper.
            HttpRes ret = await GetSystemToken();
            switch (ret.Status)
            {
                    // 正常
                case 0:
                    // Status 0 is recorded as logon status 1, and any failure is recorded as 0.
                    ApiAccessHelper.SetSystemLogonStatus(1);
                    break;

                default:
                    ApiAccessHelper.SetSystemLogonStatus(0);
                    break;
            }

            // Returns true only when a token was stored.
            return ret.Status == 0;
        }

        /// <summary>
        ///     获取用户级挑战
        /// </summary>
        public async Task<HttpRes> GetUserChallenge()
        {
            // Sends no token and no client credentials; the request is a plain GET of the
            // challenge URL.
            string url = AP_REQ_URL_AUTH_CHALLENGE;
            string json = await DeviceHelper.Get(url);
            JsonObject jsonReply = JsonObject.Parse(json);
            var authRes = new HttpRes
            {
                Status = (int) jsonReply.GetValue("code").GetNumber()
            };
            // Same mapping as the token call: only code 200 gives Status 0.
            authRes.Status = authRes.Status == 200 ? 0 : -1;

            switch (authRes.Status)
            {
                    // 正常
                case 0:
                    JsonObject data = jsonReply.GetValue("data").GetObject();
                    // On success Contents is the data.challenge string, which the caller passes to
                    // GetUserToken as its third argument.
                    authRes.Contents = data.GetValue("challenge").GetString();
                    break;
                    // 内部错误
                default:
                    authRes.Contents = jsonReply.GetValue("message").GetString();
                    break;
            }
            return authRes;
        }

        /// <summary>
        /// 获取用户级令牌
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="challenge"></param>
        public async Task<HttpRes> GetUserToken(string userName, string password, string challenge)
        {
            string function = AP_REQ_URL_AUTH_USER_TOKEN;

            HttpRes authRes = null;

            // Only userName and password are checked for null; the challenge is not, and when
            // either of the two is null no request is made and a Status -1 result with "No User
            // Error" is returned.
            if (userName != null && password != null)
            {

                // The password goes through XCrypto.MD5_Encrypt, the fixed prefix string and the
                // challenge are placed in front of that result, and the joined text goes through
                // MD5_Encrypt again; this value is sent as pwd and the plain password is not sent.
                string pwd_md5 = XCrypto.MD5_Encrypt("YOUR_PASSWORD_SALT" + challenge + XCrypto.MD5_Encrypt(password));
                string[] set = {
                                                  //入参
                                               "username="+Uri.EscapeDataString(userName),
                                               "pwd="+Uri.EscapeDataString(pwd_md5),
                                               "challenge="+challenge,
                                               "client_id="+Uri.EscapeDataString(APP_ID),
                                               "client_secret="+Uri.EscapeDataString(APP_SECRET_KEY)
                                               };
                // The challenge pair is added without Uri.EscapeDataString, unlike the other
                // values in the query.
                string url = function + "?" + string.Join("&", set);
                string json = await DeviceHelper.Get(url);
                JsonObject jsonReply = JsonObject.Parse(json);

                authRes = new HttpRes();
                authRes.Status = (int) jsonReply.GetValue("code").GetNumber();
                // Code 200 becomes 0 and any other code becomes -1.
                authRes.Status = (authRes.Status == 200) ? 0 : -1;

                switch (authRes.Status)
                {
                    case 0:    //正常
                        JsonObject data = jsonReply.GetValue("data").GetObject();
                        // Challenge is set to null on the saved Auth once it has been used in the
                        // hash.
                        Auth auth = new Auth
                        {
                            Success = true,
                            Challenge = null,
                            UserName = userName
                        };

                        //持久化
                        auth.DEV2_SDIDCredential[userName] = data.GetValue("sdid_code").GetString();
                        // Together with the line above and the two below, four reply strings go
                        // into dictionaries on Auth keyed by userName: sdid_code and sd_token fill
                        // the DEV2_ entries, and u_code and u_token fill SDIDCredential and
                        // SDToken.
                        auth.SDIDCredential[userName] = data.GetValue("u_code").GetString();
                        auth.DEV2_SDToken[userName] = data.GetValue("sd_token").GetString();
                        auth.SDToken[userName] = data.GetValue("u_token").GetString();
                        auth.Milkcode = data.GetValue("milkcode").GetString();
                        // Runs after every credential field has been set, so the saved account
                        // holds all of them before the caller sees Status 0.
                        auth.SaveAccount();


                        // Contents is an Auth object on success and a message string on failure,
                        // so callers have to branch on Status before casting it.
                        authRes.Contents = auth;
                        break;

                    default://内部错误
                        authRes.Contents = jsonReply.GetValue("message").GetString();
                        break;

                }
            }
            else
            {
                authRes = new HttpRes
                {
                    Status = -1,
                    Contents = "No User Error",
                };

            }

            return authRes;
        }

        /// <summary>
        /// 版本更新检测
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="email"></param>
        /// <param name="currVersion"></param>
        /// <param name="url"></param>
        public async Task<HttpRes> SearchNewVersionInfo(string uid, string email, string currVersion, string url)
        {

            // The "N" format gives 32 hex digits with no hyphens; a new job id is made on every
            // call, including the repeated call after a 401.
            string jobid = Guid.NewGuid().ToString("N");

            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            // Reads the token stored by GetSystemToken; if none has been stored the cast gives
            // null, and Uri.EscapeDataString then throws ArgumentNullException before any request
            // is sent.
            string token = (string)systemAccount.Values["AccessToken"];
            string[] set = {
                                    "access_token="+Uri.EscapeDataString(token),
                                    "uid="+Uri.EscapeDataString(uid),
                                    "email="+Uri.EscapeDataString(email),
                                    "job_id="+Uri.EscapeDataString(jobid),
                                    "curr_version="+Uri.EscapeDataString(currVersion)
                                                     };

            // The address comes from the url argument rather than a constant, so the caller
            // chooses which endpoint receives these five pairs.
            var json = await DeviceHelper.Get(url + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            // GetNumber returns a double, and the checks against 200 and 401 below compare it
            // exactly.
            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            // Contents is set from data whatever the code is; unlike the auth methods, no message
            // is placed in it on failure.
            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                // The call is repeated only when the refresh stored a new token; if the refresh
                // fails, the first result with Status -1 is returned.
                if (tokenRes.Status == 0)
                {
                    // The repeated call reads "AccessToken" from settings again, so it sends the
                    // token just stored, and its result replaces the 401 one.
                    ret = await SearchNewVersionInfo(uid, email, currVersion, url);
                }
            }

            return ret;
        }

        /// <summary>
        ///     版本信息
        /// </summary>
        /// <param name="clientType">客户端类型 WindowsPhone,WindowsPC,Android, iPhone,iPad</param>
        private async Task<HttpRes> ClientGetVersionInfo(string clientType)
        {
            // The function name and the version value sent are both fixed here; only the client
            // type comes from the caller.
            const string function = AP_REQ_URL_CLIENT_GET_VERSIONINFO;
            const string version = "1.0";

            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            // Same precondition as the other methods: a token has to be stored, or escaping a null
            // value throws before the request.
            var token = (string) systemAccount.Values["AccessToken"];
            string[] set =
            {
                "access_token=" + Uri.EscapeDataString(token),
                "clienttype=" + Uri.EscapeDataString(clientType),
                "version=" + Uri.EscapeDataString(version)
            };

            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            // Only code is used for the success test and the 401 check; data becomes Contents.
            double code = obj.GetValue("code").GetNumber();

            string data = obj.GetValue("data").GetString();

            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // The switch has only a default branch, so the 401 check runs whatever Status is,
            // which works the same as the plain if in the other methods.
            switch (ret.Status)
            {
                    // 已经获得系统级令牌
                default:
                    // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
                    if (code == 401)
                    {
                        // 重新获取授权令牌信息。
                        HttpRes tokenRes = await GetSystemToken();
                        if (tokenRes.Status == 0)
                        {
                            // The repeated call passes the same clientType, so the query it builds
                            // matches the first one apart from the new token.
                            ret = await ClientGetVersionInfo(clientType);
                        }
                    }

                    break;
            }

            return ret;
        }

        /// <summary>
        /// 分类列表
        /// </summary>
        public async Task<HttpRes> CategoryGetList()
        {
            const string function = AP_REQ_URL_CATEGORY_GET_LIST;
            // The job id is sent with the token; these two values make up the whole query for the
            // category list.
            string jobid = Guid.NewGuid().ToString("N");

            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];
            string[] set = {
                                    "access_token="+Uri.EscapeDataString(token),
                                    "job_id="+Uri.EscapeDataString(jobid)
                                                     };

            // DeviceHelper.Get receives the bare API name followed by "?" and the joined pairs.
            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };	// 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            // The raw code is tested here, not Status, because Status has already turned 401 into
            // -1.
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // The repeated call builds a new job id as well as reading the refreshed
                    // token.
                    ret = await CategoryGetList();
                }
            }	// 正常
            return ret;
        }


        /// <summary>
        ///     获取分类@二级
        /// </summary>
        /// <param name="categoryID">类型id</param>
        /// <param name="level">关键词id类型 1：一级分类，2：二级分类</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页显示记录数</param>
        public async Task<HttpRes> CategoryGetBookList(int categoryID, int level, int pageIndex, int pageSize)
        {
            const string function = AP_REQ_URL_CATEGORY_GET_BOOKLIST;
            string jobid = Guid.NewGuid().ToString("N");

            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];

            // Integers are turned into decimal text with ToString before escaping; for example
            // categoryID 3, level 2, pageIndex 1 and pageSize 20 add
            // categoryid=3&level=2&pageindex=1&pagesize=20 after the token and job id.
            string[] set = {
                                    "access_token="+Uri.EscapeDataString(token),
                                    "job_id=" +Uri.EscapeDataString(jobid),
                                    "categoryid=" +Uri.EscapeDataString(categoryID.ToString()),
                                    "level="+Uri.EscapeDataString(level.ToString()),
                                    "pageindex="+Uri.EscapeDataString(pageIndex.ToString()),
                                    "pagesize="+Uri.EscapeDataString(pageSize.ToString())
                                                     };

            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // All four integers are passed on unchanged, so the repeated call asks for the
                    // same page.
                    ret = await CategoryGetBookList(categoryID, level, pageIndex, pageSize);
                }
            }
            // 正常
            return ret;
        }

        /// <summary>
        /// 获取指定分类的子分类列表
        /// </summary>
        /// <param name="parentID"></param>
        public async Task<HttpRes> CategoryGetSubCategoryByPID(string parentID)
        {
            const string function = AP_REQ_URL_CATEGORY_GET_SUBCATEBYID;
            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];
            // This default query holds only the token and is used when parentID is not an integer.
            string[] set = {                                                  
                                    "access_token="+Uri.EscapeDataString(token)                                                      
                                                     };
            // The -999 is never sent: TryParse always assigns the out value, and the query is
            // replaced only when parsing succeeds.
            int iParentID = -999;
            // For example "12" gives access_token=...&parentid=12, while "abc", an empty string or
            // null fails the parse and the request goes out without parentid.
            if (int.TryParse(parentID, out iParentID))
            {
                set = new[]
                {
                          "access_token="+Uri.EscapeDataString(token), 
                           "parentid="+Uri.EscapeDataString(iParentID.ToString())                                               
                };
            }


            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
           if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // The original string is passed on, so the repeated call parses it again and
                    // builds the same query.
                    ret = await CategoryGetSubCategoryByPID(parentID);
                }
            }
            // 正常
            return ret;
        }

        /// <summary>
        /// 榜单列表
        /// </summary>
        public async Task<HttpRes> ToplistGetTopList()
        {

            const string function = AP_REQ_URL_TOPLIST_GET_LIST;
            string jobid = Guid.NewGuid().ToString("N");

            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];
            // The query holds only access_token, with no job id or paging values.
            string[] set = {                                                  
                                    "access_token="+Uri.EscapeDataString(token)
                                                     };

            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    ret = await ToplistGetTopList();
                }
            }
            // 正常
            return ret;
        }
        /// <summary>
        /// 榜单书籍列表
        /// </summary>
        /// <param name="topListID">榜单ID    1：点击榜 2：推荐榜 3：收藏榜</param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        public async Task<HttpRes> ToplistGetBookList(string topListID,string pageIndex,string pageSize)
        {
            const string function = AP_REQ_URL_TOPLIST_GET_BOOKLIST;
            string jobid = Guid.NewGuid().ToString("N");
            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];
            // The three arguments are strings sent as they are after escaping, so the caller
            // formats the numbers; a null argument makes EscapeDataString throw.
            string[] set = {
                                    "access_token="+Uri.EscapeDataString(token),
                                    "toplistid="+Uri.EscapeDataString(topListID),
                                    "pageindex="+Uri.EscapeDataString(pageIndex),
                                    "pagesize="+Uri.EscapeDataString(pageSize)
                                                     };

            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // The same three strings are passed on, so the same list and page are
                    // requested again.
                    ret = await ToplistGetBookList(topListID, pageIndex, pageSize);
                }
            }
            // 正常
            return ret;
        }

        /// <summary>
        ///     简单搜索
        /// </summary>
        /// <param name="key">关键字</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="categoryName">分类(可以为空)</param>
        /// <param name="subCategoryName">子分类(可以为空)</param>
        /// <param name="authorName">作者(可以为空)</param>
        /// <param name="bookName">书名</param>
        /// <param name="copyrightName">组织(可以为空)</param>
        /// <param name="bVIP">是否是VIP书籍</param>
        /// <param name="bookStatus">书籍状态，0全部，1 连载，2 完结</param>
        public async Task<HttpRes> SearchSimpleSearch(string key,uint pageIndex,uint pageSize,string categoryName,string subCategoryName, string authorName,string bookName,string copyrightName,bool bVIP,int bookStatus)
        {
            const string function = AP_REQ_URL_SEARCH_SIMPLE_SEARCH;
            string jobid = Guid.NewGuid().ToString("N");

            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];
            // All twelve pairs are always sent: an empty optional field becomes an empty value
            // such as categoryname=, a null one throws, and bVIP is written as the literal text
            // "true" or "false".
            string[] set = {
                                    "access_token="+Uri.EscapeDataString(token),
                                    "job_id="+Uri.EscapeDataString(jobid),
                                    "key="+Uri.EscapeDataString(key),
                                    "pageindex="+Uri.EscapeDataString(pageIndex.ToString()),
                                    "pagesize="+Uri.EscapeDataString(pageSize.ToString()),
                                    "categoryname="+Uri.EscapeDataString(categoryName),
                                    "subcategoryname="+Uri.EscapeDataString(subCategoryName),
                                    "authorname="+Uri.EscapeDataString(authorName),
                                    "bookname="+Uri.EscapeDataString(bookName),
                                    "copyrightname="+Uri.EscapeDataString(copyrightName),
                                    "bVIP="+Uri.EscapeDataString(bVIP==true?"true":"false"),
                                    "bookstatus="+Uri.EscapeDataString(bookStatus.ToString())
                                                     };

            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };	// 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
          if (code == 401)
          {
              // 重新获取授权令牌信息。
              HttpRes tokenRes = await GetSystemToken();
              if (tokenRes.Status == 0)
              {
                  // Every filter is passed on unchanged, including bVIP and bookStatus, so the
                  // repeated search matches the first one.
                  ret = await SearchSimpleSearch(key, pageIndex, pageSize,categoryName,subCategoryName,
                      authorName,bookName,copyrightName,bVIP,bookStatus);
              }
          }// 正常
          return ret;
        }

        /// <summary>
        ///     高级搜索
        /// </summary>
        /// <param name="key">关键字</param>
        /// <param name="scope">作者|作品</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">页码</param>
        /// <param name="rpID">作者级联组ID</param>
        /// <param name="billingType">收费类型</param>
        /// <param name="level">分类层级：1-1级分类;2-2级分类</param>
        /// <param name="categoryID">分类ID，可以为空</param>
        /// <param name="bVIP">是否VIP书籍</param>
        /// <param name="length">书籍字数范围：1-200万以下;2-200 万~400 万;3-400 万~600 万;4-600 万以上</param>
        /// <param name="bookType">文学类型：12-散文;13-成语;18-杂文随笔;20-历史;21-国学;22-传纪;23-军事;24-游记;25-政治;26-社科;27-诗词;因为在分类表里有此类型，报此参数时请使用 BookCategoryType</param>
        /// <param name="bookFormat">书籍格式：1-TXT书;2-JAR书;3-ZIP书</param>
        /// <param name="bookStatus">书籍状态：1,0-连载中;2-已完结</param>
        public async Task<HttpRes> SearchBook(
            string key,
            string scope,
            int pageIndex,
            int pageSize,
            string rpID,
            string billingType,
            string level,
            string categoryID,
            string bVIP,
            string length,
            string bookType,
            string bookFormat,
            string bookStatus)
        {
            const string function = AP_REQ_URL_SEARCH_BOOK;
            string jobid = Guid.NewGuid().ToString("N");

            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];
            // Fifteen pairs are sent in this order; the length argument goes out under the name
            // lengthtype, and the string bVIP goes last as lowercase bvip, sent as given.
            string[] set = {
                                    "access_token="+Uri.EscapeDataString(token),
                                    "job_id="+Uri.EscapeDataString(jobid),
                                    "key="+Uri.EscapeDataString(key),
                                    "scope="+Uri.EscapeDataString(scope),
                                    "pageindex="+Uri.EscapeDataString(pageIndex.ToString()),
                                    "pagesize="+Uri.EscapeDataString(pageSize.ToString()),
                                    "rpid="+Uri.EscapeDataString(rpID),
                                    "billingtype="+Uri.EscapeDataString(billingType),
                                    "level="+Uri.EscapeDataString(level),
                                    "categoryid="+Uri.EscapeDataString(categoryID),
                                    "lengthtype="+Uri.EscapeDataString(length),
                                    "booktype="+Uri.EscapeDataString(bookType),
                                    "bookformat="+Uri.EscapeDataString(bookFormat),
                                    "bookstatus="+Uri.EscapeDataString(bookStatus),
                                    "bvip="+Uri.EscapeDataString(bVIP)
                                                     };

            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // The parameter order of the repeated call follows the method signature, not
                    // the order of the query pairs.
                    ret = await SearchBook(key, scope, pageIndex, pageSize, rpID, billingType, 
                        level, categoryID, bVIP, length, bookType, bookFormat, bookStatus);
                }
            }
            // 正常
            return ret;   
        }

        /// <summary>
        ///     搜搜提示
        /// </summary>
        /// <param name="key">关键字</param>
        public async Task<HttpRes> SearchAutoComplete(string key)
        {
            const string function = AP_REQ_URL_SEARCH_AUTOCOMPLETE;
            string jobid = Guid.NewGuid().ToString("N");

            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];
            // Only the token, a job id and the escaped key are sent, so an empty key still
            // produces a key= pair.
            string[] set = {
                                    "access_token="+Uri.EscapeDataString(token),
                                    "job_id="+Uri.EscapeDataString(jobid),
                                    "key="+Uri.EscapeDataString(key)
                                                     };

            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    ret = await SearchAutoComplete(key);
                }
            }
            // 正常
            return ret;
        }

        /// <summary>
        ///     获取章节信息，存档
        /// </summary>
        /// <param name="rpID">级联作者ID</param>
        /// <param name="bookID">作品ID</param>
        /// <param name="bCompress">是否支持压缩</param>
        public async Task<HttpRes> BookGetAllChapterInfo(int rpID, int bookID, bool bCompress)
        {
            const string function = AP_REQ_URL_BOOK_GET_ALLCHAPTERINFO;
            // The token is read and cast in one expression; the result is the same as the two-step
            // reads elsewhere.
            var token = (string) LocalSettingsHelper.GetSystemAccountContainer().Values["AccessToken"];

            // bCompress becomes the text "true" or "false", and the two ids are sent in decimal.
            string[] set = {
                                       "access_token="+Uri.EscapeDataString(token),
                                   "rpid="+Uri.EscapeDataString(rpID.ToString()),                                                                
                                   "bookid="+Uri.EscapeDataString(bookID.ToString()),
                                   "bcompress="+Uri.EscapeDataString(bCompress?"true":"false")                           
                                                     };
            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // The compression flag is passed on, so the repeated request asks for the same
                    // format.
                    ret = await BookGetAllChapterInfo(rpID, bookID, bCompress);
                }
            }// 正常
            return ret;
        }

        /// <summary>
        ///     获取VIP章节存档列表
        /// </summary>
        /// <param name="sdId">用户池账号</param>
        /// <param name="rpId">作者级联ID</param>
        /// <param name="bookId">作品ID</param>
        /// <param name="pageIndex">页码1->N</param>
        /// <param name="pageSize">每页显示记录数</param>
        /// <param name="bCompress">true:压缩格式，false:非压缩格式</param>
        public async Task<HttpRes> BookGetVipchapterInfo(string sdId, int rpId, int bookId, int pageIndex,int pageSize,bool bCompress)
        {
            const string function = AP_REQ_URL_BOOK_GET_VIP_CHAPTER_INFO;
            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];

            // sdId is escaped as a string while the four integers go through ToString first; a
            // null sdId throws before the request.
            string[] set = {
                                       "access_token="+Uri.EscapeDataString(token),
                                       "sdid="+Uri.EscapeDataString(sdId),                                                                
                                       "rpid="+Uri.EscapeDataString(rpId.ToString()),
                                       "bookid="+Uri.EscapeDataString(bookId.ToString()),
                                        "pageindex="+Uri.EscapeDataString(pageIndex.ToString()),
                                        "pagesize="+Uri.EscapeDataString(pageSize.ToString()),                                                                
                                   "bcompress="+Uri.EscapeDataString(bCompress?"true":"false")                           
                                                     };
            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // All six values are passed on unchanged, including the page number, so the
                    // repeated call fetches the same page.
                    ret = await BookGetVipchapterInfo(sdId, rpId, bookId, pageIndex, pageSize, bCompress);
                }
            }
            // 正常
            return ret;
        }


        /// <summary>
        ///     意见反馈
        /// </summary>
        /// <param name="Appid">应用ID</param>
        /// <param name="Sdid">用户SDID</param>
        /// <param name="Content">反馈内容</param>
        public async Task<HttpRes> UserFeedBack(string Appid, string Sdid, string Content)
        {
            // This constant holds the same text as AP_REQ_URL_CLIENT_ADD_USER_SUGGEST.
            const string function = AP_REQ_URL_FEEDBACK;

            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            var token = (string)systemAccount.Values["AccessToken"];
            // The three caller values are escaped, but the fixed title pair is added as it stands,
            // without Uri.EscapeDataString.
            string[] set =
            {
               "access_token=" + Uri.EscapeDataString(token),
               "clientappid=" + Uri.EscapeDataString(Appid),
               "sdid=" + Uri.EscapeDataString(Sdid),
               "suggestcontent=" + Uri.EscapeDataString(Content),
               "title=网上书城客户端意见反馈"
            };
            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));

          
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // Retries with the same app id, user id and text, so a successful refresh
                    // makes the feedback go out a second time with a new token.
                    ret = await UserFeedBack(Appid, Sdid, Content);
                }
            }
            // 正常
            return ret;
        }

        /// <summary>
        ///     按级联ID和作品ID获取作品基本信息
        /// </summary>
        /// <param name="rpID">级联作者ID</param>
        /// <param name="bookID">书籍ID</param>
        public async Task<HttpRes> BookGetBasicInfo(uint rpID,uint bookID)
        {
            const string function = AP_REQ_URL_BOOK_GET_BASICINFO;
            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();

            // rpID and bookID are uint, so ToString never produces a minus sign in the query.
            string jobid = Guid.NewGuid().ToString("N");

            var token = (string) systemAccount.Values["AccessToken"];
            string[] set = {
                                    "access_token="+Uri.EscapeDataString(token),
                                    "job_id="+Uri.EscapeDataString(jobid),
                                    "rpid="+Uri.EscapeDataString(rpID.ToString()),
                                    "bookid="+Uri.EscapeDataString(bookID.ToString())
                                                     };

            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // The retry passes the same two ids and makes a new job id.
                    ret = await BookGetBasicInfo(rpID, bookID);
                }
            }
            // 正常
            return ret;
        }

        /// <summary>
        ///     获取作品基本信息（根据sdid 判断是否需要授权）
        /// </summary>
        /// <param name="rpID">级联作者ID</param>
        /// <param name="bookID">书籍ID</param>
        /// <param name="sdid">用户ID</param>
        public async Task<HttpRes> BookGetBasicInfoBySDID(uint rpID, uint bookID, string sdid)
        {
            const string function = AP_REQ_URL_BOOK_GET_BASICINFO_BY_SDID;
            string jobid = Guid.NewGuid().ToString("N");
            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];
            // Five pairs; sdid is the only string value and is escaped the same way as the token.
            string[] set = {
                                    "access_token="+Uri.EscapeDataString(token),
                                    "job_id="+Uri.EscapeDataString(jobid),
                                    "rpid="+Uri.EscapeDataString(rpID.ToString()),
                                    "bookid="+Uri.EscapeDataString(bookID.ToString()),
                                    "sdid="+Uri.EscapeDataString(sdid)
                                                     };

            var json = await DeviceHelper.Get(function+ "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // Retries with the same rpID, bookID and sdid.
                    ret = await BookGetBasicInfoBySDID(rpID, bookID, sdid);
                }
            }
            // 正常
            return ret;
        }



        /// <summary>
        ///     按级联ID和作品ID组装的列表获取作品基本信息
        /// </summary>
        /// <param name="bookList">bookList ，多个书籍，格式为“：级联作者ID_书籍ID，级联作者ID_书籍ID”，下划线和逗号都要转义</param>
        public async Task<HttpRes> BookGetBasicInfoList(string bookList)
        {
            const string function = AP_REQ_URL_BOOK_GET_BASICINFOLIST;

            string jobid = Guid.NewGuid().ToString("N");

            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];
            // The whole list is escaped as one value; for example "5_12,7_30" goes out as
            // booklist=5_12%2C7_30, since EscapeDataString encodes the comma and leaves the
            // underscore.
            string[] set = {
                                    "access_token="+Uri.EscapeDataString(token),
                                    "job_id="+Uri.EscapeDataString(jobid),
                                    "booklist="+Uri.EscapeDataString(bookList)
                                                     };

            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // The caller's list string is passed on unchanged, so it is escaped again from
                    // the original text on the repeated call.
                    ret = await BookGetBasicInfoList(bookList);
                }
            }
            // 正常
            return ret;
        }

        /// <summary>
        ///     按级联ID和作品ID和页码以及每页章节的记录数获取书籍章节，考虑到一本书的总章节也会很多，所以这里显示第一分的章节，即使用了分页
        /// </summary>
        /// <param name="rpID">级联作者ID</param>
        /// <param name="bookID">作品ID</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页存档章节数</param>
        public async Task<HttpRes> BookGetChapterListByPageNo(int rpID, int bookID,int pageIndex,int pageSize)
        {
            const string function = AP_REQ_URL_BOOK_GET_CHAPTERLIST_BY_PAGENO;
            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];
            // No job id is sent here; the query is the token followed by rpid, bookid, pageindex
            // and pagesize.
            string[] set = {
                                    "access_token="+Uri.EscapeDataString(token),
                                    "rpid="+Uri.EscapeDataString(rpID.ToString()),
                                    "bookid="+Uri.EscapeDataString(bookID.ToString()),
                                    "pageindex="+Uri.EscapeDataString(pageIndex.ToString()),
                                    "pagesize="+Uri.EscapeDataString(pageSize.ToString())
                                                     };

            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // Retries with the same page number and page size.
                    ret = await BookGetChapterListByPageNo(rpID, bookID, pageIndex, pageSize);
                }
            }
            // 正常
            return ret;
        }

        /// <summary>
        ///     批量获取章节ID对应的下载码
        /// </summary>
        /// <param name="rpID">级联作者ID</param>
        /// <param name="bookID">作品ID</param>
        /// <param name="chapterIDs">章节ID列表（用base64编码,","分隔）</param>
        /// <param name="fileType">1存档；2增量档；3扩展包</param>
        public async Task<HttpRes> BookGetContentDownKeys(int rpID, int bookID, string chapterIDs, int fileType)
        {
            const string function = AP_REQ_URL_BOOK_GET_CONTENT_DOWNKEYS;
            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];
            // chapterIDs is escaped as one value after the caller has built the list, so any
            // separators or base64 padding characters in it are percent-encoded.
            string[] set = {
                                    "access_token="+Uri.EscapeDataString(token),
                                    "rpid="+Uri.EscapeDataString(rpID.ToString()),
                                    "bookid="+Uri.EscapeDataString(bookID.ToString()),
                                    "chapterids="+Uri.EscapeDataString(chapterIDs),
                                    "filetype="+Uri.EscapeDataString(fileType.ToString())
                                                     };

            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // Retries with the same chapter list and file type.
                    ret = await BookGetContentDownKeys(rpID, bookID, chapterIDs, fileType);
                }
            }
            // 正常
            return ret;
        }

        /// <summary>
        ///     获取某一章节的日志下载地址
        /// </summary>
        /// <param name="rpID">级联作者ID</param>
        /// <param name="bookID">作品ID</param>
        /// <param name="chapterID">章节ID</param>
        /// <param name="fileType">1存档；2增量档；3扩展包</param>   不使用扩展包
        /// <param name="pageNo">日志页码，可选（扩展包此项无效）</param>
        public async Task<HttpRes> BookGetContentDownURL(uint rpID, uint bookID, uint chapterID, int fileType, uint pageNo)
        {
            const string function = AP_REQ_URL_BOOK_GET_CONTENT_DOWNURL;
            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];
            // Six pairs are always sent; pageNo goes out even when it is 0, and the three ids are
            // uint.
            string[] set = {
                                       "access_token="+Uri.EscapeDataString(token),
                                       "rpid="+Uri.EscapeDataString(rpID.ToString()),
                                       "bookid="+Uri.EscapeDataString(bookID.ToString()),
                                       "chapterid="+Uri.EscapeDataString(chapterID.ToString()),
                                       "filetype="+Uri.EscapeDataString(fileType.ToString()),
                                       "pageno="+Uri.EscapeDataString(pageNo.ToString())
                           };

            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // All five arguments are passed on unchanged to the repeated request.
                    ret = await BookGetContentDownURL(rpID,bookID,chapterID,fileType,pageNo);
                }
            }
            // 正常
            return ret;
        }

        /// <summary>
        ///     批量获取章节对应日志下载地址
        /// </summary>
        /// <param name="rpID">级联作者ID</param>
        /// <param name="bookID">作品ID</param>
        /// <param name="chapterIDs">章节ID列表（用base64编码,","分隔）</param>
        /// <param name="fileType">1存档；2增量档；3扩展包</param>   不使用扩展包
        public async Task<HttpRes> GetSNBDownURLs(int rpID, int bookID, string chapterIDs, int fileType)
        {
            const string function = AP_REQ_URL_BOOK_GET_CONTENT_DOWNURLS;
            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];
            // Same four pairs as BookGetContentDownKeys, but sent to the content-download-URLs
            // name.
            string[] set = {
                                    "access_token="+Uri.EscapeDataString(token),
                                    "rpid="+Uri.EscapeDataString(rpID.ToString()),
                                    "bookid="+Uri.EscapeDataString(bookID.ToString()),
                                    "chapterids="+Uri.EscapeDataString(chapterIDs),
                                    "filetype="+Uri.EscapeDataString(fileType.ToString())
                                                     };

            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // Retries with the same list and file type.
                    ret = await GetSNBDownURLs(rpID, bookID, chapterIDs, fileType);
                }
            }
            // 正常
            return ret;
        }
        /// <summary>
        ///     批量获取章节压缩后的日志下载地址（暂时不支持，没有多页日志）
        /// </summary>
        /// <param name="rpID">级联作者ID</param>
        /// <param name="bookID">作品ID</param>
        /// <param name="chapterIDs">章节ID列表（用base64编码,","分隔）</param>
        /// <param name="fileType">1存档；2增量档；3扩展包</param>   不使用扩展包
        public async Task<HttpRes> BookGetContentPackDownURLs(uint rpID, uint bookID, string chapterIDs, int fileType)
        {
          
            // Identical query to GetSNBDownURLs apart from the uint ids and the pack-download API
            // name.
            const string function = AP_REQ_URL_BOOK_GET_CONTENT_PACK_DOWNURLS;
            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];
            string[] set = {
                                    "access_token="+Uri.EscapeDataString(token),
                                    "rpid="+Uri.EscapeDataString(rpID.ToString()),
                                    "bookid="+Uri.EscapeDataString(bookID.ToString()),
                                    "chapterids="+Uri.EscapeDataString(chapterIDs),
                                    "filetype="+Uri.EscapeDataString(fileType.ToString())
                                                     };

            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // Retries with the same uint ids, chapter list and file type.
                    ret = await BookGetContentPackDownURLs(rpID, bookID, chapterIDs, fileType);
                }
            }
            // 正常
            return ret;
        }

        /// <summary>
        ///     获取下载存档及章节状态信息
        /// </summary>
        /// <param name="rpID">级联作者ID</param>
        /// <param name="bookID">作品ID</param>
        /// <param name="fileType">1存档；2增量档；3扩展包</param>   不使用扩展包
        /// <param name="bCompress">是否支持压缩</param>
        public async Task<HttpRes> BookGetDownloadInfo(int rpID, int bookID, int fileType,bool bCompress)
        {
            const string function = AP_REQ_URL_BOOK_GET_DOWNLOAD_INFO;
            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];
            // fileType is sent in decimal and bCompress as "true" or "false", after the two ids.
            string[] set = {
                                    "access_token="+Uri.EscapeDataString(token),
                                    "rpid="+Uri.EscapeDataString(rpID.ToString()),
                                    "bookid="+Uri.EscapeDataString(bookID.ToString()),
                                    "filetype="+Uri.EscapeDataString(fileType.ToString()),
                                    "bcompress="+Uri.EscapeDataString(bCompress?"true":"false")
                                                     };

            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // Retries with the same four values.
                    ret = await BookGetDownloadInfo(rpID, bookID, fileType, bCompress);
                }
            }
            // 正常
            return ret;
        }
        /// <summary>
        ///     获取VIP章节完整样本
        /// </summary>
        /// <param name="rpID">级联作者ID</param>
        /// <param name="bookID">作品ID</param>
        /// <param name="bCompress">true:压缩格式，false:非压缩格式</param>   
        public async Task<HttpRes> BookGetVIPChapterIntegrity(uint rpID, uint bookID,bool  bCompress)
        {
            // Uses the all-chapter-info name, so this sends the same request as
            // BookGetAllChapterInfo, only with uint ids.
            const string function = AP_REQ_URL_BOOK_GET_ALLCHAPTERINFO;
            ApplicationDataContainer systemAccount = LocalSettingsHelper.GetSystemAccountContainer();
            string token = (string)systemAccount.Values["AccessToken"];
            // The rpid and bookid pairs share one source line but are still two separate array
            // elements, giving four pairs in all.
            string[] set = {
                                       "access_token="+Uri.EscapeDataString(token),
                                       "rpid="+Uri.EscapeDataString(rpID.ToString()),                                                        "bookid="+Uri.EscapeDataString(bookID.ToString()),
                                       "bcompress="+Uri.EscapeDataString(bCompress?"true":"false")
                           };

            var json = await DeviceHelper.Get(function + "?" + string.Join("&", set));
            JsonObject obj = JsonObject.Parse(json);

            double code = obj.GetValue("code").GetNumber();
            string data = obj.GetValue("data").GetString();
            string message = obj.GetValue("message").GetString();

            var ret = new HttpRes
            {
                Status = code == 200 ? 0 : -1,
                Contents = data
            };
            // 登录通行证错误，一般判定为401错误。重新请求授权令牌吧，哈哈。
            if (code == 401)
            {
                // 重新获取授权令牌信息。
                HttpRes tokenRes = await GetSystemToken();
                if (tokenRes.Status == 0)
                {
                    // Retries with the same ids and compression flag, and its result replaces the
                    // 401 one.
                    ret = await BookGetVIPChapterIntegrity(rpID, bookID, bCompress);
                }
            }
            // 正常
            return ret;
        }
    }
}
