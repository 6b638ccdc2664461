/*
 * Holds MIME type strings as static read-only fields, to be used as request content types. The
 * class only groups these constants and cannot be created from outside.
 */
namespace HttpRequester
{
    public class HttpContentType
    {
        /// <summary>
        /// The private constructor leaves the static fields as the only way to use the class.
        /// </summary>
        private HttpContentType()
        {
        }

        public static readonly string IMAGE_GIF = "image/gif";
        public static readonly string IMAGE_X_XBITMAP = "image/x-xbitmap";
        public static readonly string IMAGE_JPEG = "image/jpeg";
        public static readonly string IMAGE_PJPEG = "image/pjpeg";
        public static readonly string APPLICATION_VND_MS_EXCEL = "application/vnd.ms-excel";
        public static readonly string APPLICATION_VND_MS_POWERPOINT = "application/vnd.ms-powerpoint";
        public static readonly string APPLICATION_MSWORD = "application/msword";
        public static readonly string APPLICATION_X_SHOCKWAVE_FLASH = "application/x-shockwave-flash";
        public static readonly string APPLICATION_X_ICQ = "application/x-icq";
        public static readonly string APPLICATION_X_WWW_FORM_URLENCODED = "application/x-www-form-urlencoded";
        /// <summary>
        /// Wildcard that matches any media type.
        /// </summary>
        public static readonly string ALL = "*/*";
    }
}
