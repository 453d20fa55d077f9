/*
 * Result interface that adds a single deep link string to IResult.
 */
namespace Facebook.Unity
{
    public interface IGetDeepLinkResult : IResult
    {
        string DeepLink { get; }
    }
}
