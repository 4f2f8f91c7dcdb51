using Com.ZalnoVel.Common;

namespace Com.ZalnoVel.Core
{
    public static class ApiAccessHelper
    {
        /// <summary>
        /// status 1: the system token was obtained.
        /// </summary>
        public static void SetSystemLogonStatus(int status)
        {
            ApiPoolData.Instance.IsGetSystemTokenSuccess = status == 1;
        }
    }
}
