// Stand-in for the Facebook SDK: the three types that src/Facebook names and nothing supplies; nothing calls their members.
namespace Facebook.Unity
{
    public interface IFacebook
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    public class AccessToken
    {
    }
}
