/*
 * Opens a path in the system's default handler; a web view opens the same way, and the destroy and
 * cookie methods do nothing.
 */
using System;

namespace LaserUtility
{
    public static class WebPlugin
    {
        public static void OpenWebView(string path)
        {
            OpenWebBrowser(path);
        }

        public static void DestroyWebView()
        {

        }

        public static void OpenWebBrowser(string path)
        {
            // Null, empty and about:blank paths are ignored.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            if (path.Equals("about:blank"))
            {
                return;
            }

            if (!path.StartsWith("http://") && !path.StartsWith("https://"))
            {
                path = "http://" + path;
            }

            // Only UriFormatException is caught, so other exceptions from Process.Start reach the
            // caller.
            try
            {
                System.Diagnostics.Process.Start(path);
            }
            catch (UriFormatException)
            {
            }
        }

        public static void ClearWebCookie()
        {

        }
    }
}
