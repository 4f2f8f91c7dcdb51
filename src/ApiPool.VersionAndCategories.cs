/*
 * Sends the app's version-check, update and category requests to the server and returns each reply
 * as an HttpRes. Each method creates its own Client, fills an ordered list of form key/value
 * pairs, posts it, and hands the raw reply to Parse. The update check posts to a URL the caller
 * supplies, via PostWithoutOAuth. Every other request goes to a fixed address through
 * PostWithOAuth. A static Instance shares one ApiPool, which callers may replace.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BCCrypto;

namespace Com.ZalnoVel.Net
{
    public partial class ApiPool
    {
        


        #region 更新服务

        /// <summary>
        /// 获取版本信息
        /// </summary>
        /// <param name="clientType">ios  或android  或win10mobile</param>
        /// <returns></returns>
        public async Task<HttpRes> GetVersionInfoByClientType(string clientType)
        {
            // A new Client is made for every call, so no client state carries over between
            // requests.
            Client cli = new Client();
            var sigArg = new List<KeyValuePair<string, string>>();
            sigArg.Add(new KeyValuePair<string, string>("appid", APP_ID));
            // The client type is passed through unchecked as "ctype", so the server alone decides
            // what to do with unknown values.
            sigArg.Add(new KeyValuePair<string, string>("ctype", clientType));
            return await Parse(await cli.PostWithOAuth(AP_REQ_URL_CLIENT_GET_VERSIONINFO, sigArg));
        }

        /// <summary>
        /// 更新服务
        /// </summary>
        /// <param name="uid">用户id</param>
        /// <param name="email">用户账号</param>
        /// <param name="currVersion">当前版本号,13</param>
        /// <param name="url">网络服务url（不固定）</param>
        /// <returns></returns>
        public async Task<HttpRes> GetNewVertionInfoSync(string uid, string email, string currVersion, string url)
        {
            // The server address arrives per call because it is not fixed, so this method cannot
            // use one of the fixed request constants.
            Client cli = new Client();
            var sigArg = new List<KeyValuePair<string, string>>();
            sigArg.Add(new KeyValuePair<string, string>("uid", uid));
            sigArg.Add(new KeyValuePair<string, string>("email", email));
            sigArg.Add(new KeyValuePair<string, string>("currVersion", currVersion));
            // Null or empty uid, email or version values are not checked here and go out as given.
            return await Parse(await cli.PostWithoutOAuth(url, sigArg));
        }

        #endregion
        #region  分类管理
        /// <summary>
        /// 获取所有分类
        /// </summary>
        /// <returns></returns>
        public async Task<HttpRes> GetAllCategory()
        {
            Client cli = new Client();
            // The parameter list is left empty on purpose: the whole category list needs no
            // arguments beyond what PostWithOAuth adds.
            var sigArg = new List<KeyValuePair<string, string>>();
            return await Parse(await cli.PostWithOAuth(AP_REQ_URL_CATEGORY_GET_LIST, sigArg));
        }
        /// <summary>
        /// 根据父分类id获取子分类
        /// </summary>
        /// <param name="parentID">父分类id</param>
        /// <returns></returns>
        public async Task<HttpRes> GetSubCategoryByParentID(string parentID)
        {
            Client cli = new Client();
            var sigArg = new List<KeyValuePair<string, string>>();
            sigArg.Add(new KeyValuePair<string, string>("pid", parentID));
            return await Parse(await cli.PostWithOAuth(AP_REQ_URL_CATEGORY_GET_SUBCATEBYID, sigArg));
        }
        /// <summary>
        /// 获取分类的图书
        /// </summary>
        /// <param name="categoryID">分类id</param>
        /// <param name="level">1是根分类2是其他分类</param>
        /// <param name="pageIndex">页码0</param>
        /// <param name="pageSize">每页个数64</param>
        /// <returns></returns>
        public async Task<HttpRes> GetBookListByCategoryID(int categoryID, int level, int pageIndex, int pageSize)
        {
            Client cli = new Client();
            var sigArg = new List<KeyValuePair<string, string>>();
            sigArg.Add(new KeyValuePair<string, string>("appid", APP_ID));
            // The integers are sent as decimal strings, for example pageIndex 0 and pageSize 64
            // become "0" and "64".
            sigArg.Add(new KeyValuePair<string, string>("catid", categoryID.ToString()));
            sigArg.Add(new KeyValuePair<string, string>("level", level.ToString()));
            sigArg.Add(new KeyValuePair<string, string>("pageindex", pageIndex.ToString()));
            sigArg.Add(new KeyValuePair<string, string>("pagesize", pageSize.ToString()));
            return await Parse(await cli.PostWithOAuth(AP_REQ_URL_CATEGORY_GET_BOOKLIST, sigArg));
        }
        #endregion
        /// <summary>
        /// Assigning Instance replaces the shared object for every later reader, and nothing here
        /// locks around that swap.
        /// </summary>
        public static ApiPool Instance
        {
            get { return instance; }
            set { instance = value; }
        }
        /// <summary>
        /// Created during static initialization, so Instance is non-null until something assigns
        /// null to it.
        /// </summary>
        private static ApiPool instance = new ApiPool();
    }
}
