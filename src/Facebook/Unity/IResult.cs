using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Represents a general result from the server.
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// Gets a value indicating whether the result was cancelled.
        /// </summary>
        bool Cancelled { get; }
        /// <summary>
        /// Gets the error string.
        /// <remarks>
        /// If this is null or empty, then it indicates success.
        /// </remarks>
        /// </summary>
        string Error { get; }

        /// <summary>
        /// Gets the original dictionary that this IResult was created from.
        /// </summary>
        IDictionary<string, object> ResultDictionary { get; }

        /// <summary>
        /// Gets the raw result from the server, often times a JSON string.
        /// </summary>
        string RawResult { get; }
    }
}
