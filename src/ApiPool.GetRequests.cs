/*
 * Wraps the service's endpoints in one async method each, and most of them run the same pipeline:
 * create a fresh Client, fill a URL template constant with the arguments through string.Format (or
 * use it as is), send a GET or form POST, and hand the response to Parse, whose HttpRes is
 * returned unchanged. No state is kept between calls, so the methods can be called in any order
 * and each request stands on its own. Form bodies are lists of key/value pairs, which keep fields
 * in the order they were added. The file download and the device login differ: the download calls
 * HttpClient directly and reports only success as a bool, and the login signs its payload with a
 * certificate key before posting.
 */
using BCCrypto;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Windows.Storage;

namespace Com.ZalnoVel.Net
{
    public partial class ApiPool
    {
        public async Task<HttpRes> SystemTokenGetNormal()
        {
            Client client = new Client();
            // Form fields of the OAuth client-credentials grant, where the app key and secret
            // identify the application itself rather than a user.
            var req = new List<KeyValuePair<string, string>>();
            req.Add(new KeyValuePair<string, string>("client_id", APP_KEY));
            req.Add(new KeyValuePair<string, string>("client_secret", APP_SECRET_KEY));
            req.Add(new KeyValuePair<string, string>("grant_type", "client_credentials"));

            // Posted through PostWithoutOAuth, while the client and device calls further down use
            // PostWithOAuth.
            var httpResponse = await client.PostWithoutOAuth(AP_REQ_URL_AUTH_SYSTEM_TOKEN, req);
            var res = await Parse(httpResponse);
            return res;
        }

        #region orders
        //订单：开始自动支付
        public async Task<HttpRes> OrderDoAutoPayByBookID(uint rpID, uint bookID)
        {
            // The step01 to step04 debug lines bracket client creation, the request and Parse, so
            // the debug output shows which await a stalled call is stuck in.
            Debug.WriteLine("ApiPool::OrderDoAutoPayByBookID::step01");
            var client = new Client();
            // rpID fills placeholder {0} and bookID fills {1}; for example, a template
            // "...?rp={0}&book={1}" with 3 and 120 yields "...?rp=3&book=120".
            var url = string.Format(AP_REQ_ORDER_DO_AUTO_PAY_BY_BOOK, rpID, bookID);
            Debug.WriteLine("ApiPool::OrderDoAutoPayByBookID::step02");
            var httpResponse = await client.Get(url);
            Debug.WriteLine("ApiPool::OrderDoAutoPayByBookID::step03");
            var res = await Parse(httpResponse);
            Debug.WriteLine("ApiPool::OrderDoAutoPayByBookID::step04");
            return res;
        }
        //订单：撤销自动支付
        public async Task<HttpRes> OrderCancelAutoPayByBookID (uint rpID, uint bookID)
        {
            var client = new Client();
            var url = string.Format(AP_REQ_ORDER_CANCEL_AUTO_PAY_BY_BOOK, rpID, bookID);
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
        //订单：获取自动支付状态
        public async Task<HttpRes> OrderGetAutoPayStatusByBookID(uint rpID, uint bookID)
        {
            var client = new Client();
            var url = string.Format(AP_REQ_ORDER_GET_AUTO_PAY_STATUS_BY_BOOK, rpID, bookID);
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
        //订单：获取本书id对应的所有章节信息
        public async Task<HttpRes> OrderGetMultiChapterInfo(int rpID, int bookID, string chapterIDs)
        {
            var client = new Client();
            // chapterIDs is inserted verbatim by string.Format, so the caller must pass it already
            // joined in the form the template expects.
            var url = string.Format(AP_REQ_ORDER_GET_MULTI_CHAPTER_INFO, rpID, bookID, chapterIDs);
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
        //订单：获取未购买的章节信息
        public async Task<HttpRes> OrderGetUnpaidChapterInfo(int rpID, int bookID)
        {
            var client = new Client();
            var url = string.Format(AP_REQ_ORDER_GET_UNPAID_CHAPTER_INFO, rpID, bookID);
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
        //订单：获取未购买的章节信息 new
        public async Task<HttpRes> OrderGetUnpaidChapterInfoNew(int rpID, int bookID, int startChapterId)
        {
            var client = new Client();
            // startChapterId fills the third placeholder, after rpID and bookID.
            var url = string.Format(AP_REQ_ORDER_GET_UNPAID_CHAPTER_INFO_NEW, rpID, bookID, startChapterId);
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
         //订单：获取用户金额信息
        public async Task<HttpRes> OrderGetUserBalance()
        {
            var client = new Client();
            // This template has no placeholders and is used as the complete URL.
            var url = AP_REQ_ORDER_GET_USER_BALANCE;
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
        //订单：订阅全书
        public async Task<HttpRes> OrderAllChapter(int rpID, int bookID)
        {
            var client = new Client();
            var url = string.Format(AP_REQ_ORDER_GET_ALL_CHAPTER, rpID, bookID);
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
        //订单：订阅多章
        public async Task<HttpRes> orderMultiChapter(uint rpID, uint bookID, string chapterIDs)
        {
            var client = new Client();
            // The chapter id string goes into {2} unchanged, after rpID and bookID.
            var url = string.Format(AP_REQ_ORDER_BUY_CHAPTER_ALL, rpID, bookID, chapterIDs);
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
        //订单：订阅多章new
        public async Task<HttpRes> orderMultiChapterNew(int rpID, int bookID, int chapterID, int chapterNum)
        {
            var client = new Client();
            // chapterID and chapterNum fill {2} and {3}, so the chapters are given as a starting
            // id plus a count rather than as an id string as in orderMultiChapter.
            var url = string.Format(AP_REQ_ORDER_BUY_CHAPTER_ALL_NEW, rpID, bookID, chapterID, chapterNum);
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
        //订单：设置自动支付状态
        public async Task<HttpRes> OrderSetAutoPayStatusByBookID(uint rpID, uint bookID, string chapterIDs)
        {
            var client = new Client();
            var url = string.Format(AP_REQ_ORDER_SET_AUTO_PAY_STATUS_BY_BOOK, rpID, bookID);
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
        #endregion

        #region shelf
        //书架：删除书目
        public async Task<HttpRes> ShelfDeleteBook(uint rpID, uint bookID)
        {
            // Unlike the other methods here, this Client is constructed with the argument true.
            var client = new Client(true);
            var url = string.Format(AP_REQ_SHELF_DELETE_BOOK, rpID, bookID);
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
        #endregion

        #region COMMENT
        //根据图书ID获取评论列表
        public async Task<HttpRes> CommentGetListByBook(uint rpID, uint bookID, uint pageIndex, uint pageSize)
        {
            var client = new Client();
            // bookID fills {0} and rpID fills {1}, which is the reverse of the parameter order, so
            // the template must expect the book id first.
            var url = string.Format(AP_REQ_COMMENT_GET_LIST_BY_BOOK, bookID, rpID, pageIndex, pageSize);
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
		//根据SDID获取篇验证列表
		public async Task<HttpRes> commentGetListBySDID(uint pageIndex, uint pageSize)
        {
            var client = new Client();
            // Only the paging values are filled in; nothing identifying a book or user is passed
            // as an argument.
            var url = string.Format(AP_REQ_COMMENT_GET_LIST_BY_SDID, pageIndex, pageSize);
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
        //评论对应的下一级回复列表
        public async Task<HttpRes> commentGetReplyList(string commentID, uint pageIndex, uint pageSize)
        {
            var client = new Client();
            // commentID is a string inserted verbatim at {0}, followed by the page index and page
            // size.
            var url = string.Format(AP_REQ_COMMENT_GET_REPLY_LLIST, commentID, pageIndex, pageSize);
            var httpResponse = await client.Get(url);
			var res = await Parse(httpResponse);
            return res;
        }
        #endregion

        #region CLIENT
        //客户机：客户端登录认证
        public async Task<HttpRes> ClientLogin(string publicKey)
        {
            var client = new Client();
            var url = AP_REQ_CLIENT_LOGIN;

            var req = new List<KeyValuePair<string, string>>();
            // The public key is the only form field sent with the login.
            req.Add(new KeyValuePair<string, string>("publicKey", publicKey));

            Debug.WriteLine("ClientLoginAsync ...");
            // Login goes through PostWithOAuth, which unlike PostWithoutOAuth is the authenticated path
            // used by the other client and device calls.
            var httpResponse = await client.PostWithOAuth(url, req);
            var res = await Parse(httpResponse);
            return res;
        }
        //客户机：注册客户端到服务端
        public async Task<HttpRes> ClientConnectRegister(string strHardwareID, string strIPAddress, bool bOffline)
        {
            var client = new Client();
            var url = AP_REQ_CLIENT_CONNECT_REGISTER;
            var request = new List<KeyValuePair<string, string>>();
            // A null hardware id is sent as an empty string, so the HWID field is always present;
            // the address is passed as given.
            request.Add(new KeyValuePair<string, string>("HWID", strHardwareID != null ? strHardwareID : ""));
            request.Add(new KeyValuePair<string, string>("address", strIPAddress));
            // bool.ToString yields "True" or "False" with a capital letter, so an offline client
            // sends bOffline=True.
            request.Add(new KeyValuePair<string, string>("bOffline", bOffline.ToString()));

            Debug.WriteLine("ClientConnectRegisterAsync ...");
            var httpResponse = await client.PostWithOAuth(url, request);
            var res = await Parse(httpResponse);
            return res;
        }
        #endregion

        #region USER
        //用户：获取用户信息
        public async Task<HttpRes> UserGetInfo()
        {
            var client = new Client();
            var url = AP_REQ_USER_GET_INFO;
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
        #endregion

        #region TIPS
        //Tips：获取弹窗提示列表
        public async Task<HttpRes> TipsGetList()
        {
            var client = new Client();
            var url = AP_REQ_TIPS_GET_LIST;
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
        #endregion

        #region RECOMMAND
        public async Task<HttpRes> RecommandIntellibookList(string bookList, string type, uint count, uint pageIndex, uint pageSize)
        {
            var client = new Client();
            // The five arguments fill {0} to {4} in parameter order: bookList, type, count,
            // pageIndex, pageSize.
            var url = string.Format(AP_REQ_RECOMMAND_INTEREST_BOOK_LIST, bookList, type, count, pageIndex, pageSize);
            // GetWithoutToken is used only here among this file's requests.
            var httpResponse = await client.GetWithoutToken(url);
            var res = await Parse(httpResponse);
            return res;
        }
        #endregion
        #region DEVICE
        public async Task<HttpRes> GetDeviceChallenge(string devicetype)
        {
            var client = new Client();
            var url = AP_REQ_URL_DEVICE_CHALLENGE;
            var request = new List<KeyValuePair<string, string>>();
            // The device type is the only form field, posted via PostWithOAuth like the login
            // calls.
            request.Add(new KeyValuePair<string, string>("devicetype", devicetype));
            var response = await client.PostWithOAuth(url, request);
            var res = await Parse(response);
            return res;
        }
        public async Task<bool> DownloadRemoteFile(string url, StorageFolder folder, string fileName)
        {
            HttpClientHandler handler = new HttpClientHandler();
            // With Manual, the handler does not pick a client certificate from the certificate
            // store by itself.
            handler.ClientCertificateOptions = ClientCertificateOption.Manual;
            using HttpClient httpsClient = new HttpClient(handler);
            // ConfigureAwait(false) lets the continuation run off the caller's context; a network
            // failure throws out of GetAsync instead of returning false.
            using var response = await httpsClient.GetAsync(url).ConfigureAwait(false);
            // Any non-success status returns false before the body is read, so no file is written.
            if (!response.IsSuccessStatusCode)
            {
                return false;
            }
            // Because the using scope ends with the method, the stream stays open until
            // SaveStreamToFile's awaited result is returned.
            using var stream = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            return await SaveStreamToFile(stream, folder, fileName);
        }
        public async Task<HttpRes> DeviceLogin(string deviceChallenge, BCX509Cert cert, string eKeyPwd)
        {
            var client = new Client();
            var url = AP_REQ_URL_DEVICE_LOGIN;
            // The certificate is exported as DER, Base64-encoded and trimmed; the same trimmed
            // text is both signed and sent as devicecert, so the two match byte for byte.
            string strCert = Base64Helper.Base64EncodeEx(cert.Export(BCX509CertEncodingFormat.eFormatDer)).Trim();
            // The signed message is a plain concatenation with no separator, for example challenge
            // "abc" and cert text "MIIB..." give "abcMIIB...", and the verifier has to rebuild it
            // the same way.
            string data = deviceChallenge + strCert;
            Debug.WriteLine("data: " + data);
            // The UTF-8 bytes of the message are signed with the BC_MECH_SHA256_RSA_PKCS
            // mechanism, and eKeyPwd is passed with them to unlock the key.
            byte[] signatureBytes = CertHelper.EncryptCert.Sign(BCCryptoMechs.BC_MECH_SHA256_RSA_PKCS, Encoding.UTF8.GetBytes(data), eKeyPwd);
            string signatureText = Base64Helper.Base64EncodeEx(signatureBytes).Trim();

            var req = new List<KeyValuePair<string, string>>();
            // The challenge is sent back unchanged with the certificate and signature, so the
            // receiver can recompute the signed string from these three fields.
            req.Add(new KeyValuePair<string, string>("deviceChallenge", deviceChallenge));
            req.Add(new KeyValuePair<string, string>("devicecert", strCert));
            req.Add(new KeyValuePair<string, string>("signature", signatureText));

            Debug.WriteLine("DeviceLogin ...");
            var httpResponse = await client.PostWithOAuth(url, req);
            var res = await Parse(httpResponse);
            return res;
        }
        #endregion
        #region TOP

        public async Task<HttpRes> ToplistGetTopListWithNTop(string Size)
        {
            var client = new Client();
            // Size is a string placed at {0} as given, so it is not checked as a number here.
            var url = string.Format(AP_REQ_TOPLIST_GET_TOPLIST_SIZE, Size);
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
        #endregion

        #region CATEGORY
         public async Task<HttpRes> CategoryGetListWithNTop(string CateId, string Size, string Csize)
        {
            var client = new Client();
            // CateId, Size and Csize fill {0}, {1} and {2} verbatim, in that order.
            var url = string.Format(AP_REQ_CATEGORY_GET_TOPLIST, CateId, Size, Csize);
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
        #endregion

        #region NEWESTBOOKLIST
        //获取整个书城的最新出版书籍列表
        public async Task<HttpRes> GetNewestPulicBookList(int pageIndex, int pageSize)
        {
            var client = new Client();
            // The page index fills {0} and the page size fills {1}; the author-area variant below
            // uses the same order with its own template.
            var url = string.Format(AP_REQ_NREWEST_BOOK_LIST, pageIndex, pageSize);
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
        //获取作家专区的最新出版书籍列表
        public async Task<HttpRes> GetNewestAuthorBookList(int pageIndex, int pageSize)
        {
            var client = new Client();
            var url = string.Format(AP_REQ_NREWEST_AUTHOR_BOOK_LIST, pageIndex, pageSize);
            var httpResponse = await client.Get(url);
            var res = await Parse(httpResponse);
            return res;
        }
        #endregion
    }
}
