/*
 * Result interface that adds the AccessToken obtained by a login.
 */
namespace Facebook.Unity
{
    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }
}
