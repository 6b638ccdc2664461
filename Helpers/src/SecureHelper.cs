/*
 * Returns the MD5 hash of a string's ASCII bytes as 32 uppercase hex digits; non-ASCII characters
 * become '?' before hashing.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Helpers
{
    public class SecureHelper
    {
        public static String GetMD5(String src)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            Encoding encoder = Encoding.ASCII;
            byte[] from = encoder.GetBytes(src);
            byte[] to = md5.ComputeHash(from);
            String result = String.Empty;
            foreach (var b in to)
                result += b.ToString("X").PadLeft(2, '0');
            return result;
        }
    }
}
