using System;
using System.Threading.Tasks;

namespace QualeTo.Util
{
    public static class AsyncUtil
    {
        /// <summary>
        /// Runs action on a pool thread once ms milliseconds have passed.
        /// </summary>
        public static void DelayRun(Action action, int ms)
        {
            Task.Delay(ms).ContinueWith(t => action());
        }
    }
}
