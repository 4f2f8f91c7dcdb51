/*
 * Turns a numeric order result code into a localized message by looking up a string resource ID
 * through StringHelper.
 */
using Com.ZalnoVel.Common.Util;

namespace Com.ZalnoVel.Net
{
    public class HttpError
    {
        /// <summary>
        /// Each case maps one code to one resource ID, so supporting a new code means adding a case
        /// with its own string ID.
        /// </summary>
        public static string GetErrorInfo(int code)
        {
            switch (code)
            {
                case -29999999:
                    return StringHelper.GetStringByID("SID_Order_SystemError");
                case -20000000:
                    return StringHelper.GetStringByID("SID_Order_ParamError");
                case -20002001:
                    return StringHelper.GetStringByID("SID_Order_AddShelfFailed");
                case -20003300:
                    return StringHelper.GetStringByID("SID_Order_UserInfoError");
                case -20000004:
                    return StringHelper.GetStringByID("SID_Order_BookUnExist");
                case -20003107:
                    return StringHelper.GetStringByID("SID_Order_BookFree");
                case -20003111:
                    return StringHelper.GetStringByID("SID_Order_NoChapterUnpaid");
                case -20003108:
                    return StringHelper.GetStringByID("SID_Order_WholeBookPaid");
                case -20003105:
                    return StringHelper.GetStringByID("SID_Order_PoorForAnyChapter");
                case -20003110:
                    return StringHelper.GetStringByID("SID_Order_NoWholeBookPay");
                // Codes that are not listed, zero included, fall through to here and get the same
                // system-error text as -29999999.
                default:
                    return StringHelper.GetStringByID("SID_Order_SystemError");
            }
        }
    }
}
