/*
 * Holds one parsed API reply: its HTTP status, the return_code and code values, and the JSON
 * object they came from. The indexer, both CopyTo overloads and ToArray all read from that JSON
 * through JsonUtils. Instances can only be built inside this assembly, for example by Parse.
 */
using Com.ZalnoVel.Common.Util;
using System;
using System.Collections.Generic;
using System.Net;
using Windows.Data.Json;

namespace Com.ZalnoVel.Net
{
    public class HttpRes
    {
        internal HttpRes()
        {

        }

        public HttpStatusCode StatusCode { get; set; }

        public int ReturnCode { get; set; }

        public int Code { get; set; }

        public int Status { get; set; }

        public object Contents { get; set; }

        internal JsonObject Json{ get; set; }

        public string this[string key]
        {
            get
            {
                // Gives the value as text, or null when the key is absent.
                IJsonValue jsonValue = JsonUtils.GetJsonValue(this.Json, key);
                if (jsonValue != null)
                {
                    return JsonUtils.JsonToString(jsonValue);
                }
                else
                {

                    return null;
                }
            }
        }

        public bool IsOk
        {
            get
            {
                // Because Parse reads missing codes as 0, a 200 reply whose JSON lacks both fields
                // counts as ok.
                if (Json != null && StatusCode == HttpStatusCode.OK 
                    && ReturnCode == 0 && Code == 0)
                {
                    return true;
                }
                
                return false;
            }
        }

        public void CopyTo(object instance)
        {
            JsonUtils.CopyTo(Json, instance);
        }

        public void CopyTo(string key, object instance)
        {
            IJsonValue jsonValue = JsonUtils.GetJsonValue(Json, key);
            // An absent key leaves instance unchanged, and a value that is not a JSON object makes
            // GetObject throw.
            if (jsonValue != null)
            {
                JsonUtils.CopyTo(jsonValue.GetObject(), instance);
            }
        }

        public ICollection<T> ToArray<T>(string key)
        {
            return JsonUtils.ToArray<T>(Json, key);
        }
    }
}
