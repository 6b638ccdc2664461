namespace Common.Constants
{
    /// <summary>
    /// HTTP request verbs; the member name is sent as the request method.
    /// </summary>
    public enum HttpMethod
    {
        GET,
        POST
    }
}
