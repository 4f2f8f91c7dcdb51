/*
 * Runs each call that ApiPool and its helpers offer against the bookstore service that
 * BookstoreFixture starts, which all tests in the "bookstore" collection share. xUnit runs the
 * tests of one collection one at a time, and that matters: ApiPool.Instance and
 * ApiPoolData.Instance are process-wide, so the token, user id and serial numbers one test leaves
 * behind stay for the next. Most tests therefore call LogIn first and check only values set after
 * it. Replies are checked in two ways. Echo is used where the library parses the service's echo
 * into named fields. Sent is used where Contents is the raw echo text "method?query".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using BCCrypto;
using Com.ZalnoVel.Common;
using Com.ZalnoVel.Data;
using Com.ZalnoVel.Helper;
using Windows.ApplicationModel.Background;
using Windows.Storage;
using Xunit;
using static Com.ZalnoVel.Net.Tests.BookstoreFixture;

namespace Com.ZalnoVel.Net.Tests
{
    /// <summary>
    /// One test for each thing the library offers its caller, against the bookstore stand-in.
    /// </summary>
    [Collection("bookstore")]
    public class FeatureTests
    {
        /// <summary>
        /// The common prefix of the method names the calls send and the service echoes back. The
        /// newest-book calls, the device calls and AddUserSuggest use other names, so their tests
        /// spell out the whole name.
        /// </summary>
        private const string Api = "sdl.Cloudary_OpenApi.";
        private readonly BookstoreFixture fixture;
        /// <summary>
        /// The shared singleton. A login, LocalSN or SN set in one test is still in place in the
        /// next.
        /// </summary>
        private readonly ApiPool pool = ApiPool.Instance;

        public FeatureTests(BookstoreFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task SystemToken()
        {
            // GetSystemToken stores the token it returns, so Contents and the stored
            // OauthAccessToken must match.
            HttpRes first = await pool.GetSystemToken();
            Assert.Equal(0, first.Status);
            Assert.Equal(first.Contents, ApiPoolData.Instance.OauthAccessToken);

            // The flag is cleared first, so the next two asserts prove that
            // GetSystemTokenAndSetStatus sets it again. The NotEqual check shows that each request
            // gets a new token, which replaces the stored one.
            ApiPoolData.Instance.IsGetSystemTokenSuccess = false;
            Assert.True(await pool.GetSystemTokenAndSetStatus());
            Assert.True(ApiPoolData.Instance.IsGetSystemTokenSuccess);
            string token = ApiPoolData.Instance.OauthAccessToken;
            Assert.NotEqual(first.Contents, token);

            // Unlike GetSystemToken, this reply comes back parsed into fields: a 32-character
            // access_token and the grant type the library sent.
            HttpRes normal = await pool.SystemTokenGetNormal();
            Assert.True(normal.IsOk);
            Assert.Equal(32, normal["access_token"].Length);
            Assert.Equal("client_credentials", normal["grant_type"]);

            // Calls made after the refresh send the newest stored token as oauth_token, whether
            // they are static or instance calls.
            Assert.Equal(token, Echo(await ApiPool.GetTopList(), Api + "toplist.getlist")["oauth_token"]);
            Assert.Equal(token, Echo(await pool.GetAllCategory(), Api + "category.getlist")["oauth_token"]);
        }

        [Fact]
        public async Task UserLogin()
        {
            HttpRes challenge = await pool.GetUserChallenge();
            HttpRes alice = await pool.GetUserToken("alice", "pw-a", (string)challenge.Contents);
            // On success, Contents is an Auth. Its credential and token dictionaries are keyed by
            // user name, and the service builds each value from that name.
            Auth auth = Assert.IsType<Auth>(alice.Contents);
            Assert.Equal(("alice", "sdid-alice", "sdtoken-alice", "utoken-alice", "milk-alice"),
                (auth.UserName, auth.DEV2_SDIDCredential["alice"], auth.DEV2_SDToken["alice"], auth.SDToken["alice"], auth.Milkcode));
            // A login stores the user id the service returns ("u-" plus the name) and marks the
            // pool as logged in.
            Assert.Equal("u-alice", ApiPoolData.Instance.SDID);
            Assert.True(ApiPoolData.Instance.IsLogedin);

            // A second login with a fresh challenge replaces the stored SDID, so the stored user
            // is always the one from the latest login.
            challenge = await pool.GetUserChallenge();
            await pool.GetUserToken("bob", "pw-b", (string)challenge.Contents);
            Assert.Equal("u-bob", ApiPoolData.Instance.SDID);

            // A null user name gives Status -1 and the text "No User Error", not an Auth.
            HttpRes noUser = await pool.GetUserToken(null, "pw", (string)challenge.Contents);
            Assert.Equal((-1, "No User Error"), (noUser.Status, noUser.Contents));

            // UserLogin reads its serial number from LocalSN and its user id from the latest
            // login, so "sdid" is the second user's id.
            ApiPoolData.Instance.LocalSN = "SN-2";
            HttpRes user = Echo(await pool.UserLogin("pub-1"), Api + "client.loggin");
            Assert.Equal(("u-bob", "SN-2", "pub-1"), (user["sdid"], user["sn"], user["pubkey"]));
            // ClientLogin sends the key as "publicKey", while UserLogin sends "pubkey", though
            // both call the same method.
            Assert.Equal("pub-2", Echo(await pool.ClientLogin("pub-2"), Api + "client.loggin")["publicKey"]);
            // AppGetLogin is static and takes the user id as an argument instead of reading the
            // stored one.
            HttpRes app = Echo(await ApiPool.AppGetLogin("app-1", "u-bob", "hello"), Api + "account.applogin");
            Assert.Equal(("app-1", "u-bob", "hello"), (app["appid"], app["sdid"], app["content"]));
        }

        [Fact]
        public async Task DeviceLogin()
        {
            await LogIn("dev");
            // The two device-challenge calls read LocalSN as "sn".
            ApiPoolData.Instance.LocalSN = "SN-7";
            // The static call sends "deviceType" and the instance call sends "devicetype". Both go
            // to the same method, which has no common prefix.
            HttpRes auth = Echo(await ApiPool.GetDeviceAuthenticationChallenge("phone"), "gk.app.device.getChallenge");
            Assert.Equal(("SN-7", "phone"), (auth["sn"], auth["deviceType"]));
            Assert.Equal("tablet", Echo(await pool.GetDeviceChallenge("tablet"), "gk.app.device.getChallenge")["devicetype"]);

            using RSA key = RSA.Create(2048);
            // The certificate is self-signed and valid for one day, and its RSA key stays in the
            // test. That lets the signature the library produces be checked below.
            var request = new CertificateRequest("CN=device", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            using X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddDays(1));
            // The PFX is exported with the same password that DeviceLogin and
            // GetSystemTokenWithDeviceChallenge are given later.
            CertHelper.EncryptCert = new BCEncryptCert(certificate.Export(X509ContentType.Pfx, "pfx-pwd"));
            var device = new BCX509Cert(certificate, "SN-7", "tablet");

            HttpRes login = Echo(await pool.DeviceLogin("challenge-1", device, "pfx-pwd"), "gk.core.device.login");
            // "devicecert" is the base64 of the certificate's DER bytes, exactly as RawData gives
            // them.
            Assert.Equal(("challenge-1", Convert.ToBase64String(certificate.RawData)), (login["deviceChallenge"], login["devicecert"]));
            // The signature is RSA with SHA-256 and PKCS#1 padding over the UTF-8 bytes of the
            // challenge followed by the devicecert text, for example "challenge-1" plus that
            // base64. It verifies only if the library signed with the certificate's own key.
            Assert.True(key.VerifyData(Encoding.UTF8.GetBytes("challenge-1" + login["devicecert"]),
                Convert.FromBase64String(login["signature"]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));

            // A device-challenge token request sends grant_type "device_login" with the serial,
            // device type and challenge. It gets back a 32-character token, just as the system
            // token does.
            HttpRes token = await pool.GetSystemTokenWithDeviceChallenge("challenge-2", device, "pfx-pwd");
            Assert.True(token.IsOk);
            Assert.Equal(32, token["access_token"].Length);
            Assert.Equal(("SN-7", "tablet", "device_login", "challenge-2"), (token["sn"], token["deviceType"], token["grant_type"], token["challenge"]));
        }

        [Fact]
        public async Task ClientRegistrationAndStatistics()
        {
            await LogIn("carol");
            // The bool argument arrives as "True" or "False", the way bool.ToString writes it.
            HttpRes register = Echo(await pool.ClientConnectRegister("HW-1", "198.51.100.7", true), Api + "client.mobileregister");
            Assert.Equal(("HW-1", "198.51.100.7", "True"), (register["HWID"], register["address"], register["bOffline"]));
            // A null hardware id is sent as an empty HWID, not left out.
            HttpRes noId = Echo(await pool.ClientConnectRegister(null, "198.51.100.8", false), Api + "client.mobileregister");
            Assert.Equal(("", "False"), (noId["HWID"], noId["bOffline"]));

            HttpRes online = await pool.ClientStatUpload("HW-1", "198.51.100.7", false);
            HttpRes offline = await pool.ClientStatUpload("HW-1", "198.51.100.7", true);
            Assert.True(online.IsOk && offline.IsOk);
            // Both uploads use statistics id 16. Their "data" is base64 that decodes to 256 bytes.
            Assert.Equal(("16", "16"), (online["st_id"], offline["st_id"]));
            Assert.Equal(256, Convert.FromBase64String(online["data"]).Length);
            // The offline flag changes the data, and the hardware id never shows up in plain text.
            // So the payload is encoded, not the readable fields.
            Assert.NotEqual(online["data"], offline["data"]);
            Assert.DoesNotContain("HW-1", online["data"]);
        }

        [Fact]
        public async Task VersionCheck()
        {
            await LogIn("dave");
            HttpRes info = Echo(await pool.GetVersionInfoByClientType("win10mobile"), Api + "client.getversioninfo");
            // The library sends the fixed app id YOUR_APP_ID along with the client type.
            Assert.Equal(("YOUR_APP_ID", "win10mobile"), (info["appid"], info["ctype"]));

            // These calls take a full URL. Because the fixture set HttpClient.DefaultProxy, the
            // request reaches the local service even though the host in the URL is never resolved.
            HttpRes sync = await pool.GetNewVertionInfoSync("u1", "u1@example.org", "13", "http://api.bookstore.example/update/check");
            Assert.True(sync.IsOk);
            Assert.Equal(("u1", "u1@example.org", "13"), (sync["uid"], sync["email"], sync["currVersion"]));

            // The raw echo names the method after the URL's last path segment, "check". This call
            // sends curr_version where the call above sends currVersion, and it also sends a
            // 32-character job_id.
            var sent = Sent(await pool.SearchNewVersionInfo("u2", "u2@example.org", "14", "http://api.bookstore.example/update/check"), "check");
            Assert.Equal(("u2", "u2@example.org", "14"), (sent["uid"], sent["email"], sent["curr_version"]));
            Assert.Equal(32, sent["job_id"].Length);

            // With the stored system access token replaced by a value the service never issued,
            // the call still goes through and sends its uid.
            LocalSettingsHelper.GetSystemAccountContainer().Values["AccessToken"] = "expired-token";
            Assert.Equal("u3", Sent(await pool.SearchNewVersionInfo("u3", "u3@example.org", "15", "http://api.bookstore.example/update/check"), "check")["uid"]);
        }

        [Fact]
        public async Task Categories()
        {
            await LogIn("erin");
            Assert.Equal(32, Sent(await pool.CategoryGetList(), Api + "category.getlist")["job_id"].Length);
            // A numeric parent id is sent as parentid.
            Assert.Equal("12", Sent(await pool.CategoryGetSubCategoryByPID("12"), Api + "category.getsubcatebypid")["parentid"]);
            // An id that is not a number, such as "fiction", is left out, so the parsed query has
            // no parentid at all.
            Assert.Null(Sent(await pool.CategoryGetSubCategoryByPID("fiction"), Api + "category.getsubcatebypid")["parentid"]);
            // The four ints arrive in argument order as categoryid, level, pageindex and pagesize.
            var books = Sent(await pool.CategoryGetBookList(3, 1, 0, 20), Api + "category.getbooklist");
            Assert.Equal(("3", "1", "0", "20"), (books["categoryid"], books["level"], books["pageindex"], books["pagesize"]));

            Echo(await pool.GetAllCategory(), Api + "category.getlist");
            // This call sends "pid" to the same method that CategoryGetSubCategoryByPID sends
            // "parentid" to.
            Assert.Equal("13", Echo(await pool.GetSubCategoryByParentID("13"), Api + "category.getsubcatebypid")["pid"]);
            // This call sends "catid" where CategoryGetBookList sends "categoryid".
            HttpRes byId = Echo(await pool.GetBookListByCategoryID(4, 2, 1, 64), Api + "category.getbooklist");
            Assert.Equal(("4", "2", "1", "64"), (byId["catid"], byId["level"], byId["pageindex"], byId["pagesize"]));
            HttpRes nTop = Echo(await pool.CategoryGetListWithNTop("5", "6", "7"), Api + "category.getcatewithntop");
            Assert.Equal(("5", "6", "7"), (nTop["cateid"], nTop["size"], nTop["csize"]));
            HttpRes list = Echo(await pool.GetList("8", "9", "10"), Api + "category.getcatewithntop");
            Assert.Equal(("8", "9", "10"), (list["cateid"], list["size"], list["csize"]));
            // This paged call sends pageIndex and pageSize in camel case, unlike the lowercase
            // fields of the other calls.
            HttpRes paged = Echo(await pool.GetCategoryList(2, 30), Api + "category.getlist");
            Assert.Equal(("2", "30"), (paged["pageIndex"], paged["pageSize"]));
        }

        [Fact]
        public async Task TopLists()
        {
            await LogIn("fay");
            // Only checks that the raw echo names toplist.getlist.
            Sent(await pool.ToplistGetTopList(), Api + "toplist.getlist");
            var books = Sent(await pool.ToplistGetBookList("1", "2", "20"), Api + "toplist.getbooklist");
            Assert.Equal(("1", "2", "20"), (books["toplistid"], books["pageindex"], books["pagesize"]));

            Assert.Equal("YOUR_APP_ID", Echo(await ApiPool.GetTopList(), Api + "toplist.getlist")["appid"]);
            HttpRes list = Echo(await ApiPool.GetTopListBookList("3", "4", "10"), Api + "toplist.getbooklist");
            Assert.Equal(("3", "4", "10"), (list["toplistid"], list["pageindex"], list["pagesize"]));
            // The one-argument GetTopList overload goes to getlistwithntop with the count as
            // "size", not to toplist.getlist.
            Assert.Equal("5", Echo(await pool.GetTopList("5"), Api + "toplist.getlistwithntop")["size"]);
            Assert.Equal("6", Echo(await pool.ToplistGetTopListWithNTop("6"), Api + "toplist.getlistwithntop")["size"]);
        }

        [Fact]
        public async Task NewestBooks()
        {
            await LogIn("gus");
            const string Public = "sdlqidian.qidianapi.toplist.getpulicbooklist";
            const string Author = "sdlqidian.qidianapi.toplist.getnewauthorlist";
            // Each newest-book list has an instance call and a static call, and both post to the
            // same method.
            HttpRes[] replies =
            {
                Echo(await pool.GetNewestPulicBookList(1, 10), Public),
                Echo(await pool.GetNewestAuthorBookList(2, 20), Author),
                Echo(await ApiPool.getPublicNewestBook(3, 30), Public),
                Echo(await ApiPool.getNewAuthorNewestBook(4, 40), Author)
            };
            // Page number and page size arrive as p_no and p_size in argument order. For example,
            // (3, 30) gives "3/30".
            Assert.Equal(new[] { "1/10", "2/20", "3/30", "4/40" }, replies.Select(res => res["p_no"] + "/" + res["p_size"]));
        }

        [Fact]
        public async Task Search()
        {
            await LogIn("hal");
            var simple = Sent(await pool.SearchSimpleSearch("dragon", 1, 20, "fantasy", "epic", "Li", "Dragon", "House", true, 2), Api + "search.simplesearch");
            // The bool arrives here as lowercase "true". ClientConnectRegister sends a capitalised
            // "True".
            Assert.Equal(("dragon", "fantasy", "Li", "true", "2"), (simple["key"], simple["categoryname"], simple["authorname"], simple["bVIP"], simple["bookstatus"]));
            // Of the thirteen arguments, the test checks six fields. The fifth argument "7"
            // arrives as rpid, and the eighth, "30", arrives as categoryid.
            var full = Sent(await pool.SearchBook("sea", "author", 2, 10, "7", "1", "2", "30", "0", "1", "12", "1", "2"), Api + "search.searchbook");
            Assert.Equal(("sea", "author", "7", "2", "30", "1"), (full["key"], full["scope"], full["rpid"], full["level"], full["categoryid"], full["lengthtype"]));
            Assert.Equal("dra", Sent(await pool.SearchAutoComplete("dra"), Api + "search.autocomplete")["key"]);

            // In this static overload, true is sent as vip "1". The last two uints become pagesize
            // 20 and then pageindex 3.
            HttpRes byName = Echo(await ApiPool.GetBookSearch("moon", "sf", "space", "Wu", "Moon", "Press", true, 1, 20u, 3u), Api + "search.simplesearch");
            Assert.Equal(("moon", "1", "1", "20", "3"), (byName["key"], byName["vip"], byName["bookstatus"], byName["pagesize"], byName["pageindex"]));
            // The twelve-argument static overload goes to search.searchbook and sends catid, vip
            // and length, not the instance call's categoryid and lengthtype.
            HttpRes byScope = Echo(await ApiPool.GetBookSearch("sun", "book", 1, 5, "8", "2", "31", "0", "2", "13", "3", "1"), Api + "search.searchbook");
            Assert.Equal(("sun", "book", "31", "0", "2"), (byScope["key"], byScope["scope"], byScope["catid"], byScope["vip"], byScope["length"]));
            Assert.Equal("su", Echo(await ApiPool.GetAutoComplete("su"), Api + "search.autocomplete")["key"]);
        }

        [Fact]
        public async Task BookDetails()
        {
            await LogIn("ida");
            var one = Sent(await pool.BookGetBasicInfo(1001, 42), Api + "book.getbasicinfo");
            Assert.Equal(("1001", "42"), (one["rpid"], one["bookid"]));
            var bySdid = Sent(await pool.BookGetBasicInfoBySDID(1002, 43, "u-ida"), Api + "book.getbasicinfobysdid");
            Assert.Equal(("1002", "43", "u-ida"), (bySdid["rpid"], bySdid["bookid"], bySdid["sdid"]));
            // The book list goes out unchanged as one "booklist" value made of rpid_bookid pairs
            // joined by commas.
            Assert.Equal("1001_42,1002_43", Sent(await pool.BookGetBasicInfoList("1001_42,1002_43"), Api + "book.getbasicinfolist")["booklist"]);
        }

        [Fact]
        public async Task ChapterLists()
        {
            await LogIn("jon");
            var all = Sent(await pool.BookGetAllChapterInfo(1, 2, true), Api + "book.getallchapterinfo");
            // In the instance calls, the compress flag is sent as bcompress with a lowercase bool.
            Assert.Equal(("1", "2", "true"), (all["rpid"], all["bookid"], all["bcompress"]));
            // The first int (rpid) is not among the checked fields. The user id comes from the
            // argument, not the stored login.
            var vip = Sent(await pool.BookGetVipchapterInfo("u-jon", 3, 4, 1, 20, false), Api + "book.getvipchapterinfo");
            Assert.Equal(("u-jon", "4", "1", "20", "false"), (vip["sdid"], vip["bookid"], vip["pageindex"], vip["pagesize"], vip["bcompress"]));
            var page = Sent(await pool.BookGetChapterListByPageNo(5, 6, 2, 50), Api + "book.getchapterlistbypageno");
            Assert.Equal(("6", "2", "50"), (page["bookid"], page["pageindex"], page["pagesize"]));
            // The VIP integrity check posts to getallchapterinfo, the same method as
            // BookGetAllChapterInfo.
            Assert.Equal("8", Sent(await pool.BookGetVIPChapterIntegrity(7, 8, false), Api + "book.getallchapterinfo")["bookid"]);

            // The static call sends the compress flag as iscompress "1".
            Assert.Equal("1", Echo(await ApiPool.GetAllBookChapter(1, 2, true), Api + "book.getallchapterinfo")["iscompress"]);
            HttpRes vipList = Echo(await ApiPool.GetVipBookChapter("u-jon", 3, 4, 1, 20, false), Api + "book.getvipchapterinfo");
            // With compress false, GetVipBookChapter leaves iscompress out, so the field is null.
            Assert.Equal(("u-jon", "4", null), (vipList["sdid"], vipList["bookid"], vipList["iscompress"]));
            HttpRes vipInfo = Echo(await ApiPool.SendReq_Book_GetVipChapterInfo(9, 10, true), Api + "book.getvipchapterinfo");
            // This call takes no user id, yet it sends the id of the latest login, "u-jon".
            Assert.Equal(("u-jon", "10", "1"), (vipInfo["sdid"], vipInfo["bookid"], vipInfo["iscompress"]));
        }

        [Fact]
        public async Task ContentDownloadAddresses()
        {
            await LogIn("kim");
            // SN, not LocalSN, is the serial that the static download calls send as "sn".
            ApiPoolData.Instance.SN = "SN-12";
            // The comma-separated chapter ids are sent unchanged in one chapterids field.
            var keys = Sent(await pool.BookGetContentDownKeys(1, 2, "Y2gx,Y2gy", 1), Api + "book.getcontentdownkeys");
            Assert.Equal(("2", "Y2gx,Y2gy", "1"), (keys["bookid"], keys["chapterids"], keys["filetype"]));
            var url = Sent(await pool.BookGetContentDownURL(1, 2, 3, 1, 4), Api + "book.getcontentdownurl");
            Assert.Equal(("3", "4"), (url["chapterid"], url["pageno"]));
            // GetSNBDownURLs goes to getcontentdownurls, which lists several chapters' URLs.
            Assert.Equal("Y2gz", Sent(await pool.GetSNBDownURLs(1, 2, "Y2gz", 2), Api + "book.getcontentdownurls")["chapterids"]);
            Assert.Equal("Y2g0", Sent(await pool.BookGetContentPackDownURLs(1, 2, "Y2g0", 3), Api + "book.getcontentpackdownurls")["chapterids"]);
            Assert.Equal("false", Sent(await pool.BookGetDownloadInfo(1, 2, 1, false), Api + "book.getdownloadinfo")["bcompress"]);

            HttpRes downUrl = Echo(await ApiPool.BookGetContentDownUrl(5, 6, 7, 1, 2), Api + "book.getcontentdownurl");
            // The third argument is the chapter id and the fifth is the page number. The user id
            // and serial come from the stored login and SN.
            Assert.Equal(("u-kim", "SN-12", "7", "2"), (downUrl["sdid"], downUrl["sn"], downUrl["chapterid"], downUrl["pageno"]));
            Assert.Equal("8,9", Echo(await ApiPool.SendReq_Book_GetContentDownUrls(5, 6, "8,9", 1), Api + "book.getcontentdownurls")["chapterids"]);
            Assert.Equal("10,11", Echo(await ApiPool.SendReq_Book_GetContentPack_DownUrls(5, 6, "10,11", 1), Api + "book.getcontentpackdownurls")["chapterids"]);
            HttpRes info = Echo(await ApiPool.SendReq_Book_GetDownloadInfo(5, 6, 1, true), Api + "book.getdownloadinfo");
            // A true compress flag is sent as iscompress "1".
            Assert.Equal(("u-kim", "SN-12", "1"), (info["sdid"], info["sn"], info["iscompress"]));
            HttpRes list = Echo(await pool.GetDownloadList("tablet"), Api + "book.getdownloadlist");
            // The device type is passed through, and needdetail is always sent as "0".
            Assert.Equal(("tablet", "0"), (list["devicetype"], list["needdetail"]));
        }

        [Fact]
        public async Task FileDownload()
        {
            // The service serves FilesDir under /files/, and these URLs reach it through the
            // proxy, so no login is needed.
            File.WriteAllText(Path.Combine(fixture.FilesDir, "long.txt"), "the first, longer chapter text");
            File.WriteAllText(Path.Combine(fixture.FilesDir, "short.txt"), "chapter two");
            string folderPath = Directory.CreateTempSubdirectory("downloads-").FullName;
            StorageFolder folder = await StorageFolder.GetFolderFromPathAsync(folderPath);
            string saved = Path.Combine(folderPath, "book.txt");

            Assert.True(await pool.DownLoadFile("http://api.bookstore.example/files/long.txt", folder, "book.txt"));
            Assert.Equal("the first, longer chapter text", File.ReadAllText(saved));
            // A shorter file downloaded over the same name must leave only its own text. This
            // shows the file is replaced, not written over in place with the old tail kept.
            Assert.True(await pool.DownLoadFile("http://api.bookstore.example/files/short.txt", folder, "book.txt"));
            Assert.Equal("chapter two", File.ReadAllText(saved));
            Assert.True(await pool.DownloadRemoteFile("http://api.bookstore.example/files/long.txt", folder, "copy.txt"));
            Assert.Equal("the first, longer chapter text", File.ReadAllText(Path.Combine(folderPath, "copy.txt")));

            // A download the service cannot serve returns false, and neither method leaves a file
            // by that name behind.
            Assert.False(await pool.DownLoadFile("http://api.bookstore.example/files/missing.txt", folder, "missing.txt"));
            Assert.False(await pool.DownloadRemoteFile("http://api.bookstore.example/files/missing.txt", folder, "missing.txt"));
            Assert.False(File.Exists(Path.Combine(folderPath, "missing.txt")));
            Directory.Delete(folderPath, true);
        }

        [Fact]
        public async Task AutomaticPayment()
        {
            await LogIn("lee");
            string token = ApiPoolData.Instance.OauthAccessToken;
            HttpRes[] byGet =
            {
                Echo(await pool.OrderDoAutoPayByBookID(1, 2), Api + "order.doautopaybybookid"),
                Echo(await pool.OrderCancelAutoPayByBookID(3, 4), Api + "order.cancelautopaystatus"),
                Echo(await pool.OrderGetAutoPayStatusByBookID(5, 6), Api + "order.getautopaystatusbybookid"),
                Echo(await pool.OrderSetAutoPayStatusByBookID(7, 8, "9"), Api + "order.setautopaystatus")
            };
            // Each instance call sends its two ints as rpid and bookid, together with the stored
            // token as oauth_token.
            Assert.Equal(new[] { "1/2", "3/4", "5/6", "7/8" }, byGet.Select(res => res["rpid"] + "/" + res["bookid"]));
            Assert.All(byGet, res => Assert.Equal(token, res["oauth_token"]));
            // The string third argument of OrderSetAutoPayStatusByBookID is not sent under
            // chapterids.
            Assert.Null(byGet[3]["chapterids"]);

            HttpRes[] byPost =
            {
                Echo(await ApiPool.SendReq_Order_DoAutoPayByBookID(11, 12), Api + "order.doautopaybybookid"),
                Echo(await ApiPool.SendReq_Order_Cancel_AutoPay(13, 14), Api + "order.cancelautopaystatus"),
                Echo(await ApiPool.SendReq_Order_GetAutoPayStatus(15, 16), Api + "order.getautopaystatusbybookid"),
                Echo(await ApiPool.OrderSetAutoPayStatus(17, 18), Api + "order.setautopaystatus")
            };
            Assert.Equal(new[] { "11/12", "13/14", "15/16", "17/18" }, byPost.Select(res => res["rpid"] + "/" + res["bookid"]));
            // The static counterparts send the logged-in user's id as sdid.
            Assert.All(byPost, res => Assert.Equal("u-lee", res["sdid"]));
        }

        [Fact]
        public async Task BuyingChaptersAndBalance()
        {
            await LogIn("max");
            HttpRes multi = Echo(await pool.OrderGetMultiChapterInfo(1, 2, "3,4"), Api + "order.getmultichapterinfo");
            Assert.Equal(("1", "2", "3,4"), (multi["rpid"], multi["bookid"], multi["chapterids"]));
            Assert.Equal("2", Echo(await pool.OrderGetUnpaidChapterInfo(1, 2), Api + "order.getunpaidchapterinfo")["bookid"]);
            // The "New" overload goes to the same method and adds its third argument as
            // startchapterid.
            Assert.Equal("5", Echo(await pool.OrderGetUnpaidChapterInfoNew(1, 2, 5), Api + "order.getunpaidchapterinfo")["startchapterid"]);
            Echo(await pool.OrderGetUserBalance(), Api + "order.getuserbalance");
            Assert.Equal("2", Echo(await pool.OrderAllChapter(1, 2), Api + "order.orderallchapter")["bookid"]);
            Assert.Equal("6,7", Echo(await pool.orderMultiChapter(1, 2, "6,7"), Api + "order.ordermultichapter")["chapterids"]);
            // The run of chapters is sent as a start id and a count, here 8 and 10.
            HttpRes run = Echo(await pool.orderMultiChapterNew(1, 2, 8, 10), Api + "order.ordermultichapternew");
            Assert.Equal(("8", "10"), (run["startchapterid"], run["chapternum"]));

            HttpRes[] byPost =
            {
                Echo(await ApiPool.NotifyReportMultiChapterMSLebai(1, 2, "3,4"), Api + "order.getmultichapterinfo"),
                Echo(await ApiPool.NotifyReportAllChapterMSLebai(1, 2), Api + "order.getunpaidchapterinfo"),
                Echo(await ApiPool.NotifyReportAllChapterMSLebai(1, 2, 5), Api + "order.getunpaidchapterinfo"),
                Echo(await ApiPool.GetUserBalance(), Api + "order.getuserbalance"),
                Echo(await ApiPool.NotifyReportOrderAll(1, 2), Api + "order.orderallchapter"),
                Echo(await ApiPool.NotifyReportOrderMultipleNew(1, 2, "6,7"), Api + "order.ordermultichapter"),
                Echo(await ApiPool.OrderChapterByRequest(1, 2, 8, 10), Api + "order.ordermultichapternew")
            };
            Assert.All(byPost, res => Assert.Equal("u-max", res["sdid"]));
            // Only the two multi-chapter calls send chapterids.
            Assert.Equal(new[] { "3,4", null, null, null, null, "6,7", null }, byPost.Select(res => res["chapterids"]));
            // Only the three-argument NotifyReportAllChapterMSLebai and OrderChapterByRequest send
            // startchapterid. The two-argument overload sends none.
            Assert.Equal(new[] { null, null, "5", null, null, null, "8" }, byPost.Select(res => res["startchapterid"]));
            Assert.Equal("10", byPost[6]["chapternum"]);
        }

        [Fact]
        public async Task Bookshelf()
        {
            await LogIn("ned");
            // ShelfAdd sends the user id given as its argument.
            HttpRes added = Echo(await pool.ShelfAdd("u-ned", 11, 12), Api + "shelf.add");
            Assert.Equal(("u-ned", "11", "12"), (added["sdid"], added["rpid"], added["bookid"]));
            HttpRes all = Echo(await pool.ShelfGetBookList(0, true), Api + "shelf.getbooklist");
            // An rpid of 0 is sent as "-1", and true is sent as isdel "1".
            Assert.Equal(("u-ned", "-1", "1"), (all["sdid"], all["rpid"], all["isdel"]));
            HttpRes one = Echo(await pool.ShelfGetBookList(11, false), Api + "shelf.getbooklist");
            // A nonzero rpid is sent as it is, and false becomes isdel "0".
            Assert.Equal(("11", "0"), (one["rpid"], one["isdel"]));
            Assert.Equal("12", Echo(await pool.ShelfDelete(11, 12), Api + "shelf.delete")["bookid"]);
            // ShelfDeleteBook sends the stored user id, which ShelfDelete does not take.
            HttpRes deleted = Echo(await pool.ShelfDeleteBook(13, 14), Api + "shelf.delete");
            Assert.Equal(("u-ned", "13", "14"), (deleted["sdid"], deleted["rpid"], deleted["bookid"]));
        }

        [Fact]
        public async Task Comments()
        {
            await LogIn("oda");
            Assert.Equal("comment-1", Echo(await pool.CommentGetBasicInfo("comment-1"), Api + "comment.getbasicinfo")["commentid"]);
            Assert.Equal("2", Echo(await pool.CommentGetBookRateInfo(1, 2), Api + "comment.getbookrateinfo")["bookid"]);
            // The two-int overload lists the logged-in user's comments. The four-int overload
            // lists a book's comments.
            HttpRes mine = Echo(await pool.CommentGetList(0, 10), Api + "comment.getlistbyuser");
            Assert.Equal(("u-oda", "0", "10"), (mine["sdid"], mine["pageindex"], mine["pagesize"]));
            HttpRes book = Echo(await pool.CommentGetList(1, 2, 3, 20), Api + "comment.getlistbybook");
            Assert.Equal(("1", "2", "3", "20"), (book["rpid"], book["bookid"], book["pageindex"], book["pagesize"]));
            HttpRes byBook = Echo(await pool.CommentGetListByBook(4, 5, 6, 30), Api + "comment.getlistbybook");
            Assert.Equal(("4", "5", "6", "30"), (byBook["rpid"], byBook["bookid"], byBook["pageindex"], byBook["pagesize"]));
            HttpRes bySdid = Echo(await pool.commentGetListBySDID(1, 15), Api + "comment.getlistbyuser");
            Assert.Equal(("1", "15"), (bySdid["pageindex"], bySdid["pagesize"]));
            HttpRes replies = Echo(await pool.commentGetReplyList("comment-2", 0, 5), Api + "comment.getreplylist");
            Assert.Equal(("comment-2", "0", "5"), (replies["commentid"], replies["pageindex"], replies["pagesize"]));
            // This three-argument GetDownloadList fetches a comment's replies. The one-argument
            // overload fetches a download list.
            Assert.Equal("comment-3", Echo(await pool.GetDownloadList("comment-3", 1, 5), Api + "comment.getreplylist")["commentid"]);

            // The first int is not among the checked fields. The user id comes from the stored
            // login, and the rate is sent as the text given.
            HttpRes post = Echo(await pool.CommentPost(7, 8, 1, "p-1", "Great", "A fine read.", "5"), Api + "comment.post");
            Assert.Equal(("u-oda", "8", "1", "p-1", "Great", "A fine read.", "5"),
                (post["sdid"], post["bookid"], post["objtype"], post["objid"], post["title"], post["content"], post["rate"]));
        }

        [Fact]
        public async Task UserInformation()
        {
            await LogIn("pia");
            // UserGetInfo is checked for the token it sends, and GetUserInfo for the stored user
            // id.
            Assert.Equal(ApiPoolData.Instance.OauthAccessToken, Echo(await pool.UserGetInfo(), Api + "user.getuserinfo")["oauth_token"]);
            Assert.Equal("u-pia", Echo(await pool.GetUserInfo(), Api + "user.getuserinfo")["sdid"]);
        }

        [Fact]
        public async Task Tips()
        {
            await LogIn("quin");
            Assert.Equal(ApiPoolData.Instance.OauthAccessToken, Echo(await pool.TipsGetList(), Api + "tips.getlist")["oauth_token"]);
            // GetTipsList always sends typeid "9003".
            Assert.Equal("9003", Echo(await pool.GetTipsList(), Api + "tips.getlist")["typeid"]);
        }

        [Fact]
        public async Task Recommendations()
        {
            await LogIn("rod");
            HttpRes open = Echo(await pool.RecommandIntellibookList("1_2,3_4", "1", 5, 0, 10), Api + "recommend.intellibooklist");
            // RecommandIntellibookList sends no oauth_token.
            Assert.Equal(("1_2,3_4", "1", "5", "0", "10", null), (open["inbooklist"], open["type"], open["count"], open["pageindex"], open["pagesize"], open["oauth_token"]));
            HttpRes signed = Echo(await pool.GetRecommendIntelibooklist("5_6", "2", 3, 1, 20), Api + "recommend.intellibooklist");
            // GetRecommendIntelibooklist sends the stored user id and token with the same fields.
            Assert.Equal(("u-rod", "5_6", "2", "3", ApiPoolData.Instance.OauthAccessToken), (signed["sdid"], signed["inbooklist"], signed["type"], signed["count"], signed["oauth_token"]));
        }

        [Fact]
        public async Task Feedback()
        {
            await LogIn("sam");
            var feedback = Sent(await pool.UserFeedBack("app-1", "u-sam", "more books"), Api + "client.addusersuggest");
            // UserFeedBack adds a fixed title to the three values it is given.
            Assert.Equal(("app-1", "u-sam", "more books", "网上书城客户端意见反馈"), (feedback["clientappid"], feedback["sdid"], feedback["suggestcontent"], feedback["title"]));
            // AddUserSuggest uses another method prefix and sends appid and content instead.
            HttpRes suggest = Echo(await ApiPool.AddUserSuggest("app-2", "u-sam", "dark mode"), "sdl.Qualarel_OpenApi.client.addusersuggest");
            Assert.Equal(("app-2", "dark mode"), (suggest["appid"], suggest["content"]));
        }

        [Fact]
        public void OrderErrorText()
        {
            Assert.Equal("The balance is too low for any chapter.", HttpError.GetErrorInfo(-20003105));
            Assert.Equal("The book could not be added to the shelf.", HttpError.GetErrorInfo(-20002001));
            // A code with no entry falls back to the general system-error text.
            Assert.Equal("System error, please try again later.", HttpError.GetErrorInfo(12345));
        }

        [Fact]
        public async Task NetworkMonitoring()
        {
            // This reads the machine's real state through the stub's interface check, so the
            // expected values below follow whichever state it finds.
            bool online = NetWorkStatus.GetInternetCondition();
            // The flag is cleared so its value after the trigger shows whether the task fetched a
            // token.
            ApiPoolData.Instance.IsGetSystemTokenSuccess = false;
            string before = ApiPoolData.Instance.OauthAccessToken;
            // With RunContinuationsAsynchronously, the handler's TrySetResult does not run the
            // rest of this test on the thread that raised the event.
            var changed = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            EventHandler handler = (sender, e) => changed.TrySetResult(true);
            NetWorkStatus status = NetWorkStatus.GetInstance();
            status.OnInternetStatusChanged += handler;
            try
            {
                // The flag starts out wrong, so the assert below proves that registering the task
                // refreshes it at once.
                GlobleData.isNetworkOK = !online;
                status.RegisterNetWorkTask();
                Assert.Equal(online, GlobleData.isNetworkOK);

                // The stored state is made stale so only the task's own run can set it right.
                ApplicationData.Current.LocalSettings.Values["InternetConnected"] = !online;
                GlobleData.isNetworkOK = !online;
                SystemTrigger.Signal(SystemTriggerType.NetworkStateChange);
                // WhenAny returns the event's task only if OnInternetStatusChanged fired within
                // ten seconds. Otherwise it returns the delay, and Assert.Same fails.
                Assert.Same(changed.Task, await Task.WhenAny(changed.Task, Task.Delay(10000)));
                Assert.Equal(online, GlobleData.isNetworkOK);
                // When online, the task fetched a new system token. When offline, the flag stays
                // false and the token is unchanged.
                Assert.Equal(online, ApiPoolData.Instance.IsGetSystemTokenSuccess);
                Assert.Equal(online, before != ApiPoolData.Instance.OauthAccessToken);
            }
            finally
            {
                // The status object is a shared singleton that outlives this test, so the handler
                // is removed.
                status.OnInternetStatusChanged -= handler;
            }
        }

        /// <summary>
        /// The shape into which ToArray reads each entry of the reply's "params" array.
        /// </summary>
        private sealed class Param
        {
            public string Key { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// The test expects CopyTo to fill these from the reply fields toplistid, pagesize and
        /// method. So names match regardless of case, and text such as "7" becomes the int 7.
        /// </summary>
        private sealed class BookPage
        {
            public int TopListID { get; set; }
            public int PageSize { get; set; }
            public string Method { get; set; }
        }

        [Fact]
        public async Task ReadingAReply()
        {
            await LogIn("tia");
            HttpRes res = await ApiPool.GetTopListBookList("7", "2", "20");
            Assert.True(res.IsOk);
            // The indexer gives null for a field the reply does not have.
            Assert.Equal(("7", null), (res["toplistid"], res["missing"]));
            var page = new BookPage();
            res.CopyTo(page);
            Assert.Equal((7, 20, Api + "toplist.getbooklist"), (page.TopListID, page.PageSize, page.Method));
            ICollection<Param> sent = res.ToArray<Param>("params");
            Assert.Contains(sent, param => param.Key == "toplistid" && param.Value == "7");
            Assert.Contains(sent, param => param.Key == "pageindex" && param.Value == "2");

            IWebProxy proxy = HttpClient.DefaultProxy;
            // Nothing listens on a freshly probed free port, so the request cannot connect.
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + FreePort());
            try
            {
                HttpRes failed = await ApiPool.GetTopListBookList("7", "2", "20");
                // A failed connection is reported as NotImplemented with IsOk false, not as an
                // exception.
                Assert.Equal(HttpStatusCode.NotImplemented, failed.StatusCode);
                Assert.False(failed.IsOk);
            }
            finally
            {
                // DefaultProxy is process-wide, so it is restored for the tests that follow.
                HttpClient.DefaultProxy = proxy;
            }
        }
    }
}
