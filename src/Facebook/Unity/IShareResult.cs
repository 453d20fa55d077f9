/*
 * Result interface exposing the post identifier produced by a share.
 */
namespace Facebook.Unity
{
    public interface IShareResult : IResult
    {
        string PostId { get; }
    }
}
