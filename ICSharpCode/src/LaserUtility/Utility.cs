/*
 * The device ID, bundle-file and save helpers return null or false, and main-thread work is run by
 * calling it directly.
 */
using System;

namespace LaserUtility
{
    public static class Utility 
    {
        public static string GetDeviceID()
        {
            return null;
        }

        public static string loadBundleFile(string fileName)
        {
            return null;
        }

        public static bool saveString(string fileStr, string str)
        {
            return false;
        }

        /// <summary>
        /// Runs func synchronously on the calling thread, and exceptions thrown by func reach the
        /// caller.
        /// </summary>
        public static void RunOnMainThread(Action func)
        {
            func();
        }
    }
}
