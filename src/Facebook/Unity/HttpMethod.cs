namespace Facebook.Unity
{
    /// <summary>
    /// Enum mapping http request methods used.
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// GET is 0, so an unset HttpMethod field holds GET.
        /// </summary>
        GET,
        POST,
        DELETE,
    }
}
