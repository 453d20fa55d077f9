/*
 * Result interface that adds a list of objects, ResultList, to IResult.
 */
using System.Collections.Generic;

namespace Facebook.Unity
{
    public interface IGraphResult : IResult
    {
        IList<object> ResultList { get; }
    }
}
