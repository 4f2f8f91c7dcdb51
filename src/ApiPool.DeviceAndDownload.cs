/*
 * Sends form-encoded POST requests for device authentication and for category and top-list
 * queries, and downloads files into app storage. Each request method builds a fresh Client and a
 * list of key/value pairs, posts them to an endpoint constant on ApiPool, and returns whatever
 * ApiPool.Parse makes of the response. DownLoadFile fetches a URL and hands the body stream to
 * SaveStreamToFile, which writes it into the given folder. Both download methods log exceptions to
 * CrashReportTrace and return false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Runtime.Serialization.Json;
using System.Net.Http.Headers;
using Windows.Storage;
using Windows.Storage.Streams;
using System.IO;
using Windows.Data.Json;
using Com.ZalnoVel.Common;
using BCCrypto;
using Com.ZalnoVel.Common.Crash;

namespace Com.ZalnoVel.Net
{
    public partial class ApiPool
    {
        #region  auth
        /// <summary>
        /// Static, unlike the other request methods; the serial number comes from the shared
        /// ApiPoolData.Instance rather than from a parameter.
        /// </summary>
        public static async Task<HttpRes> GetDeviceAuthenticationChallenge(string devicetype)
        {
            Client client = new Client();
            List<KeyValuePair<string, string>> dataList = new List<KeyValuePair<string, string>>();
            dataList.Add(new KeyValuePair<string, string>("sn", ApiPoolData.Instance.LocalSN));
            dataList.Add(new KeyValuePair<string, string>("deviceType", devicetype));
            HttpResponseMessage res = await client.PostWithOAuth(ApiPool.AP_REQ_URL_DEVICE_GET_CHALLENGE, dataList);
            return await ApiPool.Parse(res);
        }

        /// <summary>
        /// Takes the serial number and device type from the certificate, sends them with grant_type
        /// device_login, the challenge and eKeyPwd, and posts without OAuth.
        /// </summary>
        public async Task<HttpRes> GetSystemTokenWithDeviceChallenge(string deviceChallenge, BCCrypto.BCX509Cert cert,string eKeyPwd)
        {
            Client client = new Client();
            String deviceAssertion = "sndadevice|DEVICE_ASSERTION_PLACEHOLDER";
            List<KeyValuePair<string, string>> dataList = new List<KeyValuePair<string, string>>();
            dataList.Add(new KeyValuePair<string, string>("sn", cert.sn));
            dataList.Add(new KeyValuePair<string, string>("grant_type", "device_login"));
            dataList.Add(new KeyValuePair<string, string>("assertion", deviceAssertion));
            dataList.Add(new KeyValuePair<string, string>("deviceType", cert.deviceType));
            dataList.Add(new KeyValuePair<string, string>("challenge", deviceChallenge));
            dataList.Add(new KeyValuePair<string, string>("eKeyPwd", eKeyPwd));

            HttpResponseMessage res = await client.PostWithoutOAuth(ApiPool.AP_REQ_URL_AUTH_SYSTEM_TOKEN, dataList);
            return await ApiPool.Parse(res);
        }
        #endregion


        #region  category
        /// <summary>
        /// Size and Csize are passed through as strings without any checks.
        /// </summary>
        public async Task<HttpRes> GetList(string CateId, string Size, string Csize)
        {
            Client client = new Client();
            List<KeyValuePair<string, string>> dataList = new List<KeyValuePair<string, string>>();
            dataList.Add(new KeyValuePair<string, string>("appid", ApiPool.APP_ID));
            dataList.Add(new KeyValuePair<string, string>("cateid", CateId));
            dataList.Add(new KeyValuePair<string, string>("size", Size));
            dataList.Add(new KeyValuePair<string, string>("csize", Csize));
            HttpResponseMessage res = await client.PostWithOAuth(ApiPool.AP_REQ_URL_CATEGORY_GET_LIST_WITH_N_TOP, dataList);
            return await ApiPool.Parse(res);
        }

        public async Task<HttpRes> GetTopList(string Size)
        {
            Client client = new Client();
            List<KeyValuePair<string, string>> dataList = new List<KeyValuePair<string, string>>();
            dataList.Add(new KeyValuePair<string, string>("appid", ApiPool.APP_ID));
            dataList.Add(new KeyValuePair<string, string>("size", Size));
            HttpResponseMessage res = await client.PostWithOAuth(ApiPool.AP_REQ_URL_TOPLIST_GET_LIST_WITH_N_TOP, dataList);
            return await ApiPool.Parse(res);
        }

        /// <summary>
        /// The page values are sent as decimal text, so pageIndex 2 and pageSize 20 become "2" and
        /// "20".
        /// </summary>
        public async Task<HttpRes> GetCategoryList(int pageIndex, int pageSize)
        {
            Client client = new Client();
            List<KeyValuePair<string, string>> dataList = new List<KeyValuePair<string, string>>();
            dataList.Add(new KeyValuePair<string, string>("appid", ApiPool.APP_ID));
            dataList.Add(new KeyValuePair<string, string>("pageIndex", pageIndex.ToString()));
            dataList.Add(new KeyValuePair<string, string>("pageSize", pageSize.ToString()));

            HttpResponseMessage res = await client.PostWithOAuth(ApiPool.AP_REQ_URL_CATEGORY_GET_LIST, dataList);
            return await ApiPool.Parse(res);
        }
        #endregion

        #region util
        public async Task<bool> DownLoadFile(string url, StorageFolder folder, String fileName)
        {
            try
            {
                using HttpClient client = new HttpClient();
                // A response slower than 3 * 1000 = 3000 ms throws, and the catch below turns that
                // into false.
                client.Timeout = TimeSpan.FromMilliseconds(3 * 1000);
                // GetAsync buffers the whole body by default, so a body over 500000 bytes throws
                // and the method returns false.
                client.MaxResponseContentBufferSize = 500000;
                using HttpResponseMessage httpres = await client.GetAsync(url);
                // A non-success status returns false before any file is created in the folder.
                if (!httpres.IsSuccessStatusCode)
                    return false;

                using Stream responseStream = await httpres.Content.ReadAsStreamAsync();

                // The using declarations dispose the stream, response and client only after
                // SaveStreamToFile has finished reading the stream.
                return await this.SaveStreamToFile(responseStream, folder, fileName);
            }
            catch (Exception ex)
            {
                CrashReportTrace.WriteException(ex);
                return false;
            }
        }


        public async Task<bool> SaveStreamToFile(Stream responseStream, StorageFolder folder, String fileName)
        {
            // These are declared outside the try blocks so the finally clause can reach the file
            // stream.
            StorageFile storageFile = null;
            IRandomAccessStream fileStream = null;
            try
            {
                try
                {
                    // ReplaceExisting means a file already holding this name is replaced rather
                    // than causing an error.
                    storageFile = await folder.CreateFileAsync(fileName, CreationCollisionOption.ReplaceExisting);
                    fileStream = await storageFile.OpenAsync(FileAccessMode.ReadWrite);
                }
                catch (Exception ex)
                {
                    CrashReportTrace.WriteException(ex);
                    if (fileStream != null)
                        fileStream.Dispose();
                    // If opening fails after the file was created, the new file is deleted
                    // permanently so the folder is left without an empty file.
                    await storageFile.DeleteAsync(StorageDeleteOption.PermanentDelete);
                    return false;
                }
                // Copying starts at the stream's current position. The file is created with
                // ReplaceExisting, so an older file of the same name is replaced, not overwritten
                // in part.
                await RandomAccessStream.CopyAsync(responseStream.AsInputStream(), fileStream);
                // Flushing before the finally clause disposes the stream pushes any buffered bytes
                // into the file.
                await fileStream.FlushAsync();
            }
            catch (Exception ex)
            {
                // Copy or flush failures land here, and so do exceptions thrown from inside the
                // inner catch.
                CrashReportTrace.WriteException(ex);
                return false;
            }
            finally
            {
                // This runs on every path, including the early returns from both catch blocks.
                if (fileStream != null)
                    fileStream.Dispose();
            }
            // True is returned only once the copy and the flush have both completed.
            return true;
        }
        #endregion

    }
}
