using System;
using System.Threading;

namespace Com.ZalnoVel.Common
{
    public static class UIDispatcher
    {
        /// <summary>
        /// Runs the action later on a thread-pool thread, not on the caller's thread.
        /// </summary>
        public static void BeginInvoke(Action action)
        {
            ThreadPool.QueueUserWorkItem(state => action());
        }
    }
}
