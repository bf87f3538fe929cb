using System.Diagnostics;

namespace QualeTo.Util
{
    public static class KeyboardUtil
    {
        /// <summary>
        /// Opens Windows' on-screen keyboard.
        /// </summary>
        public static void ShowKeyBoard()
        {
            Process.Start("osk.exe");
        }
    }
}
