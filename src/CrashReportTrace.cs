using System;
using System.Diagnostics;

namespace Com.ZalnoVel.Common.Crash
{
    public static class CrashReportTrace
    {
        public static void WriteException(Exception e)
        {
            Trace.TraceError(e.ToString());
        }

        public static void WriteMsgLog(string msg, bool isError)
        {
            if (isError)
            {
                Trace.TraceError(msg);
            }
            else
            {
                Trace.TraceInformation(msg);
            }
        }
    }
}
