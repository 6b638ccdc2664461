/*
 * URL helpers that work on plain strings: a non-blank check, slash collapsing that keeps the
 * scheme's double slash, and host extraction. ClearUrl and GetDomainName expect a non-null url.
 */
using System;

namespace Helpers
{
    public class UrlHelper
    {
        public static bool IsUrlCorrect(String url)
        {
            bool result = true;
            result &= (url != null && url.Trim().Length > 0);

            return result;
        }

        public static String ClearUrl(String url)
        {
            String result = url;
            while (result.Contains("//"))
                result = result.Replace("//", "/");
            if (url.Contains("//") && result.Contains(":"))
            {
                String[] parts = result.Split(':');
                String protocol = parts[0];
                result = result.Insert((protocol + ":").Length, "/");
            }
            return result;
        }

        /// <summary>
        ///Gets the domain from URL    example.com/path/index.html   
        /// 
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static String GetDomainName(String url)
        {
            if (!url.Contains("."))
                return null;
            String testString = null;
            if (url.Contains("//"))
            {
                String[] parts = url.Trim().Replace("//", " ").Split(' ');
                if (parts.Length > 1)
                    testString = parts[1];
            }
            else
                testString = url;
            if (testString == null)
                return null;
            String uriPart = null;
            if (!testString.Contains("?"))
                uriPart = testString;
            else
            {
                String[] parts = testString.Split('?');
                if (parts.Length > 0)
                    uriPart = parts[0];
            }
            if (uriPart == null)
                return null;
            if (!uriPart.Contains("/"))
                return uriPart;
            //disable Paths

            String[] uriParts = uriPart.Split('/');
            if (uriParts.Length < 1)
                return null;
            String result = uriParts[0];
            // A first segment without a dot, such as 'localhost', gives null.
            if (!result.Contains("."))
                return null;
            return result;

        }   
    }
}
